using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts.Design
{
	/// <summary>
	/// The designer of value labels.
	/// </summary>
	[ComVisible(true)]
	[ExcludeDocumentation]
	public class ValueLabelsDesigner : InstrumentationElementDesigner
	{
	}
}
