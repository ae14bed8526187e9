using System;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// A scale: maps values between Minimum and Maximum onto its trajectory (Scale in gauges, Axis in charts).
	/// </summary>
	[ComVisible(true)]
	public interface IScale
	{
		double Minimum { get; set; }

		double Maximum { get; set; }

		bool Reverse { get; }

		bool IsDiscrete { get; }

		GarteTo.Instrumentation.Model.Drawing.Colorizer Colorizer { get; }

		double PercentToValue(double percent);

		double ValueToPercent(double value);

		Vector ValueToPoint(double value, double radius);

		double PointToValue(Vector point);

		double FromRealValue(object value);

		object ToRealValue(double value);

		int GetDiscreteValuesCount();

		object GetDiscreteValue(int index);
	}

	[ComVisible(true)]
	public interface IScaleElement
	{
	}

	[ComVisible(true)]
	public interface IStyleService
	{
	}

	[ComVisible(true)]
	public interface ITrajectory
	{
	}

	[ComVisible(true)]
	public interface ILinkedSupported
	{
	}

	[ComVisible(true)]
	public interface ISlider
	{
	}

	/// <summary>
	/// Gives an instrument the data lists its bindings name.
	/// </summary>
	[ComVisible(true)]
	public interface IDataContext
	{
		object GetDataList(string name);

		string[] GetDataListNames();
	}

	[ComVisible(true)]
	public interface IDataReceiver
	{
	}
}
