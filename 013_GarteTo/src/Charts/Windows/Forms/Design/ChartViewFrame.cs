/*
 * Windows Forms view frame that lets extra drawing go on top of the chart. After the normal
 * painting it calls the PaintAdornments delegate with the same paint arguments. PaintAdornments is
 * a public field, not an event, so any code can replace or invoke it.
 */
using System.Windows.Forms;
using GarteTo.Framework.Model.Windows.Forms;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Instrumentation.Properties;
using GarteTo.Instrumentation.Windows.Forms;
using System.Runtime.InteropServices;

namespace GarteTo.Charts.Windows.Forms.Design
{
	/// <summary>
	/// Represents chart view frame.
	/// </summary>
	[ComVisible(true)]
	public class ChartViewFrame : SimpleViewFrame
	{
		/// <include file='doc.xml' path='//informalDoc/RefEvent[@name="PaintAdornments"]/*' />
		public PaintEventHandler PaintAdornments;

		/// <include file='doc.xml' path='//informalDoc/RefConstructor[@name="ctor"]/*' />
		public ChartViewFrame() : base()
		{}

		/// <include file='doc.xml' path='//informalDoc/RefMethod[@name="OnPaint"]/*' />
		protected override void OnPaint(PaintEventArgs e)
		{
			// Base painting runs first so that adornments land above it.
			base.OnPaint(e);
			if (PaintAdornments != null)
				PaintAdornments(this, e);
		}
	}
}
