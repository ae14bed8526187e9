using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Model.Runtime;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Represents tool for test selected instrumentation in runtime.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class InstrumentationPickTool : PickTool
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InstrumentationPickTool"/> class
		/// using a view manager.
		/// </summary>
		/// <param name="manager">The manager.</param>
		public InstrumentationPickTool(ViewManager manager)
			: base(manager)
		{
		}

		/// <summary>
		/// Gets the cursor.
		/// </summary>
		public override Cursor GetCursor()
		{
			return InstrumentationCursors.Test;
		}
	}
}
