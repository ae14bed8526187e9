using System;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// What changed in the designer, passed to every tool by ReportDesigner.UpdateView.
	/// </summary>
	public class DesignerToolArgs : EventArgs
	{
		public bool Init;
		public bool UpdateErrorList;
		public bool DocumentChanged;
		public bool SelectionChange;
		public bool UpdateView;
	}

	/// <summary>
	/// The grip of the selected control that a drag started on: the whole control or one of its
	/// sides or corners (top, bottom, left, right).
	/// </summary>
	public enum DragMode
	{
		Move,
		Copy,
		ReSizeT,
		ReSizeB,
		ReSizeL,
		ReSizeR,
		ReSizeTL,
		ReSizeTR,
		ReSizeBL,
		ReSizeBR
	}
}
