/*
 * Defines the chart instrument and the static setup for its designer. GetCategoryTypes lists the
 * element types offered in the designer toolbar, grouped into chart, scale and primitive
 * categories. CreateChartDesignerForm builds a designer window around that list. At run time the
 * instrument implements ISupportInitialize with a nesting counter, so Calculate is skipped while
 * any BeginInit is still open.
 */
namespace GarteTo.Charts {

	/// <summary>
	/// The class Chart creates an instrument and initializes it with default values.
	/// </summary>
	[System.ComponentModel.TypeConverter( typeof( GarteTo.Charts.Design.ChartConverter ) )]
	[GarteTo.Framework.Drawing.ToolboxImage( typeof( GarteTo.Charts.Chart ) )]
	[System.Runtime.InteropServices.ComVisible( true )]
	public class Chart : GarteTo.Instrumentation.Model.Instrument, System.ComponentModel.ISupportInitialize {

		// initCounter > 0 while the element is being initialized
		private int initCounter = 0;


		
		#region Class methods

		/// <exclude/>
		public static GarteTo.Instrumentation.Model.Element.CategoryType[]
			GetCategoryTypes() {

			// Builds a new array on each call with 25 entries: eight chart element types under
			// "Chart", five scale element types under "Scale Elements" and twelve primitives under
			// "Primitives". The third argument is 1 for the first two groups and 0 for the
			// primitives. To offer a new element in the designer toolbar, add an entry here.
			return new GarteTo.Instrumentation.Model.Element.CategoryType[] {
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( ChartArea ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( Axis ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( Legend ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( Series ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( ValueLabels ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( Title ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( GridLines ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Chart", typeof( ValueMarkers ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Scale Elements", typeof( GarteTo.Instrumentation.Model.ScaleLabels ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Scale Elements", typeof( GarteTo.Instrumentation.Model.ScaleMarks ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Scale Elements", typeof( GarteTo.Instrumentation.Model.Ticks ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Scale Elements", typeof( GarteTo.Instrumentation.Model.CustomLabels ), 1 ),
				new GarteTo.Instrumentation.Model.Element.CategoryType(
					"Scale Elements", typeof( GarteTo.Instrumentation.Model.ScaleTitle ), 1 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Circle ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Ellipse ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Rectangle ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.RoundedRectangle ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Frame), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Picture ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.PictureSet ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Label ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Arc ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Pie ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.RingSector ), 0 ),
                new GarteTo.Instrumentation.Model.Element.CategoryType(
                    "Primitives", typeof( GarteTo.Instrumentation.Model.Line), 0 )
			};
		}

		/// <exclude/>
		public static GarteTo.Instrumentation.Windows.Forms.Design.DesignerForm CreateChartDesignerForm() {

			// Each call creates and configures a new form and returns it undisposed, so the caller
			// owns it.
			GarteTo.Instrumentation.Windows.Forms.Design.DesignerForm df =
				new GarteTo.Instrumentation.Windows.Forms.Design.DesignerForm();

			df.NewElementType = typeof( Chart );
			df.DefaultExtention = "cmk";
			// The toolbar receives all 25 entries from GetCategoryTypes in their array order.
			df.ToolBarElements.AddRange( GetCategoryTypes() );
			df.DefaultInstrumentName = "Chart";
			// The filter and caption are looked up by the section "Charts.Chart" and a key in the
			// current language, with English text as the third argument. The filter keeps the
			// "label|pattern" pairs of a file dialog filter.
			df.DialogFilter = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
				"Charts.Chart",
				"ChartModelKitFileFilter",
				"Chart ModelKit (*.cmk)|*.cmk| All files (*.*)|*.*" );
			df.ShowExpressionsPropertyGrid = false;
			df.Caption = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString(
				"Charts.Chart",
				"ChartModelKitDesigner",
				"Chart ModelKit designer" );

            df.AboutFormShow += new System.EventHandler( ShowAboutForm );
            df.WizardType = typeof( GarteTo.Charts.Windows.Forms.Design.WizardForm );
			df.RegistryPath = "Chart ModelKit\\Settings";
			// The icon is read from the resource named ChartDesigner.ico that sits beside the
			// Chart type in its assembly.
			df.Icon = new System.Drawing.Icon( typeof( Chart ), "ChartDesigner.ico" );
			df.ShowTestToolButton = false;

			return df;
		}

		private static void ShowAboutForm( object sender, System.EventArgs args ) {

			// The about box is shown modally and disposed by the using block once it closes.
			using (GarteTo.Charts.Windows.Forms.Design.AboutForm af = new GarteTo.Charts.Windows.Forms.Design.AboutForm()) {
				af.ShowDialog();
			}
		}

		#endregion


		#region Public methods

		/// <inheritdoc/>
		public new void DataChanged() {

			// This member hides the base one rather than overriding it, so only calls made through
			// a Chart reference reach ResetDataSources.
			ResetDataSources();
		}

		/// <inheritdoc/>
		public void BeginInit() {
			// Calls may nest, and each BeginInit needs its own EndInit. For example, two BeginInit
			// calls and one EndInit leave the counter at 1, so Calculate is still skipped.
			initCounter++;
		}

		/// <inheritdoc/>
		public void EndInit() {

			// The guard keeps the counter from going negative when EndInit has no matching
			// BeginInit. Reaching zero does not run a calculation here; the next call to Calculate
			// does.
			if( initCounter > 0 ) {
				initCounter--;
			}
		}

		/// <exclude/>
		protected override void Calculate() {

			// While initialization is open, the base calculation is skipped entirely rather than
			// deferred.
			if( initCounter == 0 ) {
				base.Calculate ();
			}
		}
		#endregion
    }
}
