using System;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// How controls are aligned along a direction: not at all, to the near or far side, the
	/// center, or spread over the whole span.
	/// </summary>
	public enum AlignAction
	{
		None,
		Near,
		Center,
		Far,
		Justify
	}

	/// <summary>
	/// What the controls are aligned within: the selection's box, the band or the page.
	/// </summary>
	public enum AlignBoundKind
	{
		Selection,
		Band,
		Page
	}

	/// <summary>
	/// A subscriber attached to a Publisher (Publisher.Attach).
	/// </summary>
	public interface IListener
	{
	}

	/// <summary>
	/// What every designer action answers: which controls it applies to, what it does and its
	/// captions in the current language.
	/// </summary>
	public interface IReportAction
	{
		bool IsLegalControl(ReportControl rc);
		void Action_Execute(object sender, EventArgs e);
		void Localize();
	}

	/// <summary>
	/// A page tab moved from one position to another.
	/// </summary>
	public class PageOrderEventArgs : EventArgs
	{
		private int oldIndex;
		private int newIndex;

		public PageOrderEventArgs(int oldIndex, int newIndex)
		{
			this.oldIndex = oldIndex;
			this.newIndex = newIndex;
		}

		public int OldIndex
		{
			get { return oldIndex; }
		}

		public int NewIndex
		{
			get { return newIndex; }
		}
	}

	public delegate void PageOrderEventHandler(object sender, PageOrderEventArgs e);
}
