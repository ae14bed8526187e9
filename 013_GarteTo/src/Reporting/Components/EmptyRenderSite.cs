using System;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// The render site used when the caller gives none: no progress is shown, errors follow the
	/// exception mode, and the finished document is handed to the report source.
	/// </summary>
	internal class EmptyRenderSite : IRenderSite
	{
		private IReportSource source;
		private ExceptionMode exceptionMode = ExceptionMode.Warning;

		public EmptyRenderSite(IReportSource source)
		{
			this.source = source;
		}

		protected IReportSource Source
		{
			get { return source; }
		}

		public ExceptionMode ExceptionMode
		{
			get { return exceptionMode; }
			set { exceptionMode = value; }
		}

		public event EventHandler CancelRender;

		public void ProgressStart()
		{
		}

		public void ProgressEnd()
		{
		}

		public void ShowProgress(string state, string subState)
		{
		}

		public void ShowError(Exception e)
		{
		}

		public void HandleException(Exception e)
		{
			// Only Fail stops the rendering; Warning and Ignore let it go on without a dialog.
			if (exceptionMode == ExceptionMode.Fail)
				throw e;
		}

		public virtual bool HandleRenderingException(Exception e)
		{
			return false;
		}

		public virtual void NotifyCancelRendering()
		{
		}

		public void DocumentCompleted(Document document)
		{
			if (source != null)
			{
				source.Document = document;
				source.OnRenderCompleted();
			}
		}
	}

	/// <summary>
	/// The render site of a report slot that renders on its own: rendering errors and a cancel
	/// are reported through the slot's events.
	/// </summary>
	internal class ReportSlotRenderSite : EmptyRenderSite
	{
		public ReportSlotRenderSite(ReportSlot slot) : base(slot)
		{
		}

		public override bool HandleRenderingException(Exception e)
		{
			RenderingErrorEventArgs args = new RenderingErrorEventArgs(e);
			args.Handled = false;
			((ReportSlot)Source).OnRenderingError(args);
			return args.Handled;
		}

		public override void NotifyCancelRendering()
		{
			((ReportSlot)Source).OnRenderCanceled(EventArgs.Empty);
		}
	}
}
