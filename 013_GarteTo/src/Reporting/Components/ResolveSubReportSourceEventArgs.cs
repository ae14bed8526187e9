using System;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// Provides data for resolving the source of a sub-report.
	/// </summary>
	public class ResolveSubReportSourceEventArgs : EventArgs
	{
		/// <summary>
		/// Stays null until an event handler assigns it. The template name is fixed at
		/// construction.
		/// </summary>
		private IReportSource reportSource;
		private string templateName;

		/// <summary>
		/// Initializes a new instance of the <see cref="ResolveSubReportSourceEventArgs"/> class.
		/// </summary>
		/// <param name="templateName">The name of the sub-report template.</param>
		public ResolveSubReportSourceEventArgs(string templateName)
		{
			this.templateName = templateName;
		}

		/// <summary>
		/// Gets or sets the resolved report source.
		/// </summary>
		public IReportSource ReportSource
		{
			get { return reportSource; }
			set { reportSource = value; }
		}

		/// <summary>
		/// Gets the name of the sub-report template.
		/// </summary>
		public string TemplateName
		{
			get { return templateName; }
		}
	}
}
