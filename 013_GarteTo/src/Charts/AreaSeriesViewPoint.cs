/*
 * Holds one point of an area series view: a fixed argument plus a value and a running sum that
 * callers may update after construction.
 */
using GarteTo.Framework;
using System.Runtime.InteropServices;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	[ExcludeDocumentation]
	public struct AreaSeriesViewPoint 
	{
		double argument;
		double value;
		double sumValues;
		
		public double Argument
		{
			get { return argument; }
		}

		public double Value
		{
			get	{ return value;	}
			set { this.value = value; }
		}


		public double SumValues
		{
			get { return sumValues; }
			set { sumValues = value; }
		}

		/// <summary>
		/// Starts the value and the sum at zero.
		/// </summary>
		public AreaSeriesViewPoint(double argument) : this(argument, 0, 0){}
		
		public AreaSeriesViewPoint(double argument, double value, double sumValues)
		{
			this.argument = argument;
			this.value = value;
			this.sumValues = sumValues;
		}		
	}	
}
