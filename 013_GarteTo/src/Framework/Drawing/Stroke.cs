/*
 * Abstract base for strokes. Subclasses create a GDI+ Pen and expose a width, and a shared
 * EmptyStroke stands for no stroke. ToString gives the runtime type name, and Equals throws unless
 * a subclass overrides it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	[TypeConverter(typeof(GarteTo.Framework.Utilities.GenericTypeConverter))]
	[Editor(typeof(GarteTo.Framework.Drawing.Design.StrokeEditor), typeof(UITypeEditor))]
	[ComVisible(true)]
	public abstract class Stroke : Atom
	{
		private static Stroke empty = new EmptyStroke();

		public static Stroke Empty{get{return empty;}}

		public abstract Pen CreatePen();
		public abstract double Width{get; set;}

		public override string ToString()
		{
			return GetType().Name;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		public override bool Equals(object obj)
		{
			throw ExceptionBuilder.MethodMustBeOverriden();
		}

	}
}
