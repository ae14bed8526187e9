/*
 * Host callbacks for the reporting engine's rendering, each bound to one report source. On
 * completion both classes hand the document to the source only when it has at least one page,
 * store null otherwise, and tell the source that rendering is done. B1RenderSite shows application
 * and report-control errors as status-bar warnings, and turns a cancel notification into
 * CancelException, which UserQueryViewerStarter.Start catches to end a render quietly.
 * B1RenderSiteNoProgress shows every rendering exception as a status-bar error and reports it as
 * handled. Both drive the spinning progress indicator only when Config.ShowStatus is not X.
 */
using System;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.DOM;
using SwissAddonFramework.Messaging;

namespace rensaFen.Viewer
{
	/// <summary>
	/// Implements IRenderSite interface. It is used by the report component 
	/// to interact with the host (RenderSite) while performing rendering.
	/// </summary>
	public class B1RenderSite : IRenderSite
	{
		/// <summary>
		/// Creates an instance of the class RenderSite.
		/// </summary>
		/// <param name="source"></param>
		public B1RenderSite(GarteTo.Reporting.Components.IReportSource source)
		{
			// The source is kept for DocumentCompleted, which writes the result back to it.
			this.source = source;
		}


		private System.Windows.Forms.Form progressForm;
		private GarteTo.Reporting.Components.IReportSource source;
		public GarteTo.Reporting.Components.IReportSource Source
		{
			get{ return source; }
		}
		/// <summary>
		///  occurs on the host when canceling rendering.
		/// </summary>
		public event System.EventHandler CancelRender;


		/// <summary>
		/// Returns rendering result to the host.  
		/// </summary>
		/// <param name="document">The Document object containing the results of rendering.</param>
		public void DocumentCompleted(GarteTo.Reporting.DOM.Document document)
		{
			
			// A document without pages is treated like no document, so the source gets null and a
			// caller that checks for null sees an empty layout.
			if(document!= null && document.Pages.Count > 0)
			{
				source.Document = document;
			}
			else
				source.Document = null;
            source.OnRenderCompleted();
			// The indicator is stopped here as well as in ProgressEnd, so completion also ends the
			// spinner.
			if (Config.ShowStatus!="X") LayoutHelper.View.ProgressForm.StopIndicate();
		}

		/// <summary>
		/// Formats messages about exceptions.
		/// </summary>
		/// <param name="e">The exception, occurred while rendering, to format.</param>
		public void HandleException(Exception e)
		{
			// Data navigation exceptions are ignored entirely. For others, the inner exception's
			// message is appended, with a field-type hint when that inner exception is an
			// InvalidCastException.
			if (!(e is GarteTo.Reporting.Data.DataNavigationException))
			{
				string addMessage= "";
				if (e.InnerException!=null) 
				{
					addMessage=e.InnerException.Message;
					if (e.InnerException is System.InvalidCastException)
						addMessage+="\nHint: Check the FieldType of the used Column";
				}
		
				// Only ApplicationException and ReportControlException reach the status bar; other
				// types produce no message.
				if ( e is System.ApplicationException || e is GarteTo.Reporting.DOM.ReportControlException)
				{
					StatusBar.WriteWarning(e.Message+"\n"+addMessage, StatusBar.MessageTime.Long);
				}
			}

		}


		/// <summary>
		/// Called from the report's RenderToPreviewInPage method, to end a long operation.
		/// </summary>
		public void ProgressEnd()
		{
			if (Config.ShowStatus!="X") LayoutHelper.View.ProgressForm.StopIndicate();
		}


		/// <summary>
		/// Called from the report's RenderToPreviewInPage method, to start a long operation.
		/// </summary>
		public void ProgressStart()
		{
			if (Config.ShowStatus!="X") LayoutHelper.View.ProgressForm.SetSpinningIndicator();
		}


		/// <summary>
		/// Shows the occurred exception.
		/// </summary>
		/// <param name="e">The exception to process.</param>
		public void ShowError(Exception e)
		{
			if (e.InnerException != null)
			{
				string message  = e.InnerException.Message;
			}
		}


		/// <summary>
		/// Information message on the progress
		/// </summary>
		/// <param name="state"></param>
		/// <param name="subState"></param>
		public void ShowProgress(string state, string subState)
		{}


		public bool HandleRenderingException(Exception e)
		{
		
			// Always returns false, while B1RenderSiteNoProgress reports the error and returns
			// true.
			return false;
		}
		public void NotifyCancelRendering()
		{
			// Cancel is signalled by throwing, so the exception unwinds out of rendering to the
			// caller, where Start logs it as a warning.
			throw new CancelException("The rendering was canceled.");
		}
	}
	/// <summary>
	/// Signals that the user has pressed cancel during "Previewing"
	/// </summary>
	public class CancelException : Exception
	{
		public CancelException(string msg): base(msg){}
	}




	/// <summary>
	/// B1RenderSiteNoProgress ist die gleiche Klasse wie B1RenderSite, jedoch gibt es hier keinen Fortschrittsbalken beim Rendern und
	/// Auffrischen. Es sollte aber trotzdem die Möglichkeit geben, den Vorgang abzubrechen. Dies ist nur beim Refresh von Bedeutung.
	/// </summary>
	public class B1RenderSiteNoProgress : IRenderSite
	{
		/// <summary>
		/// Creates an instance of the class RenderSite.
		/// </summary>
		/// <param name="source"></param>
		public B1RenderSiteNoProgress(GarteTo.Reporting.Components.IReportSource source)
		{
			this.source = source;
		}

		private System.Windows.Forms.Form progressForm;
		private GarteTo.Reporting.Components.IReportSource source;
		public GarteTo.Reporting.Components.IReportSource Source
		{
			get{ return source; }
		}
		/// <summary>
		///  occurs on the host when canceling rendering.
		/// </summary>
		public event System.EventHandler CancelRender;


		/// <summary>
		/// Returns rendering result to the host.  
		/// </summary>
		/// <param name="document">The Document object containing the results of rendering.</param>
		public void DocumentCompleted(GarteTo.Reporting.DOM.Document document)
		{
			
			if(document!= null && document.Pages.Count > 0)
			{
				source.Document = document;
			}
			else
				source.Document = null;
			// Unlike B1RenderSite, completion does not stop the progress indicator here; only
			// ProgressEnd does.
			source.OnRenderCompleted();
		}

		/// <summary>
		/// Formats messages about exceptions.
		/// </summary>
		/// <param name="e">The exception, occurred while rendering, to format.</param>
		public void HandleException(Exception e)
		{
			if (!(e is GarteTo.Reporting.Data.DataNavigationException))
			{
				if (e.InnerException != null)
				{
					string message  = e.InnerException.Message;
				}
			}
		}


		/// <summary>
		/// Called from the report's RenderToPreviewInPage method, to end a long operation.
		/// </summary>
		public void ProgressEnd()
		{
			if (Config.ShowStatus!="X") LayoutHelper.View.ProgressForm.StopIndicate();
		}


		/// <summary>
		/// Called from the report's RenderToPreviewInPage method, to start a long operation.
		/// </summary>
		public void ProgressStart()
		{
			if (Config.ShowStatus!="X") LayoutHelper.View.ProgressForm.SetSpinningIndicator();
		}


		/// <summary>
		/// Shows the occurred exception.
		/// </summary>
		/// <param name="e">The exception to process.</param>
		public void ShowError(Exception e)
		{
			if (e.InnerException != null)
			{
				string message  = e.InnerException.Message;
			}
		}


		/// <summary>
		/// Information message on the progress
		/// </summary>
		/// <param name="state"></param>
		/// <param name="subState"></param>
		public void ShowProgress(string state, string subState)
		{}


		public bool HandleRenderingException(Exception e)
		{
			// Every rendering exception is shown on the status bar and logged as a warning, and
			// true is returned for all of them.
			StatusBar.WriteError(e.Message, StatusBar.MessageTime.Long );
			Debug.WriteMessage(e.Message, Debug.DebugLevel.WARNING);
			return true;
		}
		public void NotifyCancelRendering()
		{
			
		}
	}

}
