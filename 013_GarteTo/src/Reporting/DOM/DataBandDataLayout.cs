/*
 * Builds a snapshot of a data band's sort, total and group settings as plain lists for consumers
 * of IDataLayout, and answers per-record filtering from event arguments set by the caller. The
 * three lists are filled once, in the constructor, in the band's own order, so later changes to
 * the band's collections are not reflected.
 */
using System;
using System.Collections.Generic;
using GarteTo.Reporting.Data.Groupping;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.DOM
{
    class DataBandDataLayout : IDataLayout
    {
        DataBand band;
        /// <summary>
        /// Holds the arguments for the record currently being processed. It stays null until the
        /// Args setter is used, and PassBy reads it.
        /// </summary>
        ProcessRecordEventArgs args;
        IList<ISortDescription> sorting;
        IList<IGroupDescription> groups;
        IList<IAggregateDescription> aggregates;

        /// <summary>
        /// Copies each entry of band.Sort, band.Totals and band.groups into a new list. The band's
        /// collection order is kept, so the first group band becomes Groups[0].
        /// </summary>
        public DataBandDataLayout(DataBand band)
        {
            this.band = band;

            this.sorting = new List<ISortDescription>();
            foreach (DataBandSort sort in band.Sort)
            {
                this.sorting.Add(sort);
            }

            this.aggregates = new List<IAggregateDescription>();
            foreach (DataBandTotal total in band.Totals)
            {
                this.aggregates.Add(total);
            }

            this.groups = new List<IGroupDescription>();
            foreach (GroupBand groupBand in band.groups)
            {
                this.groups.Add(groupBand);
            }
        }

        public DataBand Band
        {
            get { return this.band; }
        }

        public ProcessRecordEventArgs Args
        {
            get { return this.args; }
            set { this.args = value; }
        }


        #region IDataLayout Members

        /// <summary>
        /// The element argument is not consulted. The answer is the PassBy flag of the current
        /// Args, so Args must be assigned before the first call.
        /// </summary>
        public bool PassBy(object element)
        {
            return this.args.PassBy;
        }

        public IList<ISortDescription> Sorting
        {
            get { return this.sorting; }
        }

        public IList<GarteTo.Reporting.Data.Groupping.IGroupDescription> Groups
        {
            get { return this.groups; }
        }

        public IList<GarteTo.Reporting.Data.Groupping.IAggregateDescription> Aggregates
        {
            get { return this.aggregates; }
        }

        #endregion
    }
}
