using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// A unit of length. K is the length of one unit in inches; the internal unit is the GDI+
	/// document unit (1/300 inch), the page unit the engine draws in.
	/// </summary>
	[Serializable]
	[ComVisible(true)]
	[System.ComponentModel.TypeConverter(typeof(GarteTo.Framework.Drawing.Design.UnitConverter))]
	[GarteTo.Framework.Serialization.XSerializer(typeof(GarteTo.Framework.Serialization.BuiltInTypeSerializer))]
	public class Unit : IMeasureUnit
	{
		private string name;
		private string shortName;
		private double k;

		public static readonly Unit Pixel = new Unit("Pixel", "px", 1.0 / 96);
		public static readonly Unit Point = new Unit("Point", "pt", 1.0 / 72);
		public static readonly Unit Inch = new Unit("Inch", "in", 1.0);
		public static readonly Unit Millimeter = new Unit("Millimeter", "mm", 1.0 / 25.4);
		public static readonly Unit Centimeter = new Unit("Centimeter", "cm", 1.0 / 2.54);
		public static readonly Unit Document = new Unit("Document", "doc", 1.0 / 300);
		public static readonly Unit InternalUnit = Document;

		private static readonly Unit[] units = new Unit[] { Pixel, Point, Inch, Millimeter, Centimeter, Document };

		public Unit(string name, string shortName, double k)
		{
			this.name = name;
			this.shortName = shortName;
			this.k = k;
		}

		public string Name { get { return name; } }

		public string ShortName { get { return shortName; } }

		public double K { get { return k; } }

		public static Unit[] Units { get { return (Unit[])units.Clone(); } }

		public static double Convert(double value, IMeasureUnit from, IMeasureUnit to)
		{
			if(from == null)
				throw ExceptionBuilder.ArgumentNull("from");
			if(to == null)
				throw ExceptionBuilder.ArgumentNull("to");
			return value * from.K / to.K;
		}

		/// <summary>
		/// Finds a unit by its name or short name, in any letter case; null if there is none.
		/// </summary>
		public static Unit FromName(string name)
		{
			if(name == null)
				return null;
			string n = name.Trim();
			foreach(Unit unit in units)
				if(string.Equals(unit.Name, n, StringComparison.OrdinalIgnoreCase) || string.Equals(unit.ShortName, n, StringComparison.OrdinalIgnoreCase))
					return unit;
			return null;
		}

		public override bool Equals(object obj)
		{
			Unit other = obj as Unit;
			return other != null && other.k == k;
		}

		public override int GetHashCode()
		{
			return k.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// A unit of length: its names and its length K in inches.
	/// </summary>
	[ComVisible(true)]
	public interface IMeasureUnit
	{
		string Name { get; }

		string ShortName { get; }

		double K { get; }
	}

	/// <summary>
	/// Gives editors the unit in which lengths are shown to the user.
	/// </summary>
	[ComVisible(true)]
	public interface IMeasureUnitService
	{
		Unit MeasureUnit { get; }
	}

	/// <summary>
	/// Holds the unit lengths are shown in; millimetres until set.
	/// </summary>
	[ComVisible(true)]
	public class MeasureUnitService : IMeasureUnitService
	{
		private Unit measureUnit = Unit.Millimeter;

		public Unit MeasureUnit
		{
			get { return measureUnit; }
			set { measureUnit = value ?? Unit.Millimeter; }
		}
	}
}
