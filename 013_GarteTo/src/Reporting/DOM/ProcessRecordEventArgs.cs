using System;
using System.Collections.Generic;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using System.Collections.ObjectModel;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// The object of this class is passed in the arguments of event DataBand.ProcessRecord fired in reporting.
	/// </summary>
    public class ProcessRecordEventArgs : EventArgs
	{
        DataBandSortCollection sort;
        DataBandTotalCollection totals;
        List<GroupBand> groups;

        /// <summary>
        /// Defaults to true, so a record is added unless a handler sets this to false.
        /// </summary>
        bool passBy = true;

        /// <summary>
        /// Initializes the arguments from the specified band.
        /// </summary>
        /// <param name="band"></param>
        public ProcessRecordEventArgs(DataBand band)
        {
            this.sort = band.Sort;
            this.totals = band.Totals;
            // This holds the band's own groups list, so changes made through Groups affect the
            // band.
            this.groups = band.groups;
        }

        /// <summary>
        /// Determines whether the row should be added to the report.
        /// </summary>
        public bool PassBy
        {
            get { return passBy; }
            set { passBy = value; }
        }

        /// <summary>
        /// This collection allows you to sort the band from within an event in code.
        /// </summary>
		public DataBandSortCollection Sort
		{
			get
			{
                return sort;
			}
		}
        /// <summary>
        /// Calculation of totals in the band from within an event in code.
        /// </summary>
        public DataBandTotalCollection Totals
        {
            get { return totals; }
            // Replacing Totals changes only the reference held by these arguments, not the band's
            // own property.
            set { totals = value; }
        }

        /// <summary>
        /// Collection of groups.
        /// </summary>
        public List<GroupBand> Groups { get { return groups; } }

    }
}
