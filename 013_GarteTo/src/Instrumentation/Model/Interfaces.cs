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
		ScaleDocking Dock { get; }

		double Padding { get; }

		bool Visible { get; }

		double GetSize();

		void SetStartDistance(double distance);

		void ResetMeasure();
	}

	[ComVisible(true)]
	public interface IStyleService
	{
		GarteTo.Instrumentation.Styles.StyleCollection Styles { get; }
	}

	/// <summary>
	/// The line a scale runs along: a share of it (0..1) at a distance from it gives a point.
	/// </summary>
	[ComVisible(true)]
	public interface ITrajectory
	{
		double StartDistance { get; }

		Vector PercentToPoint(double portion, double radius);

		double PointToPercent(Vector point);
	}

	[ComVisible(true)]
	public interface ILinkedSupported
	{
		double GetRadius(Vector point);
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

	/// <summary>
	/// An element that takes its values from the instrument's data context and rebuilds them when the data changes.
	/// </summary>
	[ComVisible(true)]
	public interface IDataReceiver
	{
		void DataSourceChanged();
	}
}
