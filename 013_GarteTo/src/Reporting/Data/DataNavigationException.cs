/*
 * An exception that records a data member name alongside the message and inner exception.
 */
using System;

namespace GarteTo.Reporting.Data
{
    [Serializable()]
    public class DataNavigationException : Exception
    {
        string dataMember;

        /// <summary>
        /// Leaves DataMember null; only the three-argument constructor sets it.
        /// </summary>
        public DataNavigationException()
            : base() { }

        public DataNavigationException(string dataMember, string message, Exception innerException)
            : base(message, innerException)
        {
            this.dataMember = dataMember;
        }

        public string DataMember
        {
            get { return dataMember; }
        }
    }
}
