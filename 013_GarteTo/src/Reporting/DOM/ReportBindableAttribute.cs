/*
 * Marks a property as report-bindable or not. The parameterless form means bindable.
 */
using System;

namespace GarteTo.Reporting.DOM
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ReportBindableAttribute : Attribute
	{
        private bool isBindable = true;

        public ReportBindableAttribute() { }

		public ReportBindableAttribute(bool isBindable)
		{
            this.isBindable = isBindable;
		}

		
		public bool IsBindable
		{
			get { return isBindable; }
		}

		/// <summary>
		/// Returns false for any object that is not a ReportBindableAttribute; otherwise it
		/// compares only the IsBindable flags.
		/// </summary>
		public override bool Match(object obj)
		{
			if (obj is ReportBindableAttribute == false) return false;
			return isBindable == ((ReportBindableAttribute)obj).IsBindable;
		}

		private static ReportBindableAttribute yes = new ReportBindableAttribute(true);
        /// <summary>
        /// Yes and Default are separate instances, but both are true, so Match treats them as
        /// equal.
        /// </summary>
        private static ReportBindableAttribute _default = new ReportBindableAttribute(true);

        public static ReportBindableAttribute Yes
        {
            get { return yes; }
        }

        public static ReportBindableAttribute Default
        {
			get { return _default; }
		}
	
	}
}
