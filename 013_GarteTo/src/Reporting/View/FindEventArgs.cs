/*
 * Event data carrying a FindTextArgument, which handlers can read or replace after construction
 * through the settable property.
 */
using System;

using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.View
{
    #region FindEventArgs

    public class FindEventArgs : EventArgs
    {
        public FindEventArgs(FindTextArgument text)
        {
            findTextArgument = text;
        }


        public FindTextArgument FindTextArgument
        {
            get { return findTextArgument; }
            set{ findTextArgument = value; }
        }

        FindTextArgument findTextArgument;

    }

    #endregion
}
