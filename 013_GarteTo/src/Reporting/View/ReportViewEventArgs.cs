namespace GarteTo.Reporting.View
{
    using System;

    /// <summary>
    /// EventArgs class for report view events raised for a report control.
    /// </summary>
	public class ReportViewEventArgs : EventArgs
	{
        #region Fields
        
        /// <summary>
        /// Indicates whether the event was handled.
        /// </summary>
        private bool handled;

        /// <summary>
        /// This is set only in the constructor and exposed read-only.
        /// </summary>
        private DOM.ReportControl control;

        #endregion

        #region Constructors and destructors
			
        /// <summary>
        /// Creates an instance of the <see cref="ReportViewEventArgs"/> class.
        /// </summary>
        /// <param name="control">ReportControl object that triggers the event</param>
		public ReportViewEventArgs(DOM.ReportControl control)
		{
			// The control is stored as given and is not checked for null.
			this.control = control;
		}
        #endregion

        #region Properties

        /// <summary>
        /// Gets the ReportControl that triggers the event.
        /// </summary>
		public DOM.ReportControl Control
		{
			get { return this.control; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether [handled].
        /// </summary>
        /// <value><c>true</c> if [handled]; otherwise, <c>false</c>.</value>
		public bool Handled
		{
			// This starts as false. A handler sets it to true to report that it dealt with the
			// event.
			get { return this.handled; }
			set { this.handled = value; }
		}
		#endregion
	}

}
