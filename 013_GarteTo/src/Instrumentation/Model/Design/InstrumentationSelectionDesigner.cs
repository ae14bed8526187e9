using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model.Runtime;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Represents a designer of selected elements.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class InstrumentationSelectionDesigner : SelectionDesigner
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InstrumentationSelectionDesigner"/> class
		/// using provider and designers of elements.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <param name="designers">The designers.</param>
		public InstrumentationSelectionDesigner(IServiceProvider provider, ElementDesigner[] designers)
            : base(provider, designers)
		{
		}

		/// <summary>
		/// Gets the move cursor.
		/// </summary>
		public override Cursor GetMoveCursor()
		{
			return InstrumentationCursors.Move;
		}
	}
}
