using System;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;

namespace GarteTo.Charts
{
	[ComVisible(true)]
	public interface IChartElement
	{
		void PaintLayer(PaintArguments args, ChartLayer layer);

		IElement GetElementAtLayer(Vector point, ChartLayer layer);
	}

	[ComVisible(true)]
	public interface IDockable
	{
		DockingType DockingType { get; set; }

		DockingStyle DockingStyle { get; set; }

		double GetSize();

		void SetBounds(VectorRectangle bounds);
	}
}
