/*
 * A checked list box that stops painting while nested ListBoxBeginUpdate calls are open. Every
 * call needs a matching ListBoxEndUpdate, and the call that brings the count back to zero
 * invalidates the control once.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;


namespace GarteTo.Reporting.QWhale.Design.Dialogs
{
	internal class FlagEnumerationListBox : CheckedListBox
	{
		private int updateCount;

		public FlagEnumerationListBox() : base()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}
		
		public void ListBoxBeginUpdate()
		{
			BeginUpdate();
			updateCount++;
		}

		public void ListBoxEndUpdate()
		{
			EndUpdate();
			updateCount--;
			if ( updateCount == 0 )
				Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if ( updateCount == 0 )
				base.OnPaint(e);
		}
		
	}
}
