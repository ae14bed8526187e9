/*
 * When a new series is created in the designer, the base initialization runs first and the series
 * is then given a bar view.
 */
namespace GarteTo.Charts.Design {


	// class SeriesDesigner
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible( true )]
	public class SeriesDesigner : GarteTo.Instrumentation.Model.Design.CompositeDesigner {

		/// <exclude />
		public override void InitNew () {

			base.InitNew();

			Series s = Element as Series;
			s.View = new BarSeriesView();
		}
	}
}
