using System;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Rendering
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

		public bool HandleRenderingException(Exception e)
		{
			return false;
		}

		public void NotifyCancelRendering()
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
}
