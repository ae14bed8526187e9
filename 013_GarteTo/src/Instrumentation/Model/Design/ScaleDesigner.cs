using System.Runtime.InteropServices;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// The designer of a scale: a composite whose children are the scale elements.
	/// </summary>
	[ComVisible(true)]
	[ExcludeDocumentation]
	public class ScaleDesigner : CompositeDesigner
	{
	}
}
