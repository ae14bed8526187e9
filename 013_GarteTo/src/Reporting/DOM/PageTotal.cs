/*
 * Internal holder for an array of aggregate functions in Funcs.
 */
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Data.Olap;

namespace GarteTo.Reporting.DOM
{
	internal class PageTotal
	{
		public IAggregateFunction[] Funcs;
	}
}
