/*
 * A serializable exception type whose three constructors pass the message and inner exception to
 * Exception.
 */
using System;

namespace GarteTo.Reporting.Data.Olap
{
	[Serializable]
	public class FilterException : Exception
	{
		public FilterException() : base()
		{
		}

		public FilterException(string message) : base(message)
		{
		}

		public FilterException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
