using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM.Olap;

namespace GarteTo.Reporting.Wizards.PivotTableWizard
{
    using GarteTo.Framework.Serialization;

    /// <summary>
    /// Implements wizard for simplifying creation of pivot table.
    /// </summary>
    [WizardName("Pivot table Report")]
	public class PivotTableWizard : CommonWizard
	{
		#region Properties

        /// <summary>
        /// Gets or sets the current layout.
        /// </summary>
        /// <value>The layout.</value>
        [XSerializable]
        public DataCubeLayout Layout
        {
            get { return this.layout; }
            set { this.layout = value; }
        }

        /// <summary>
        /// Gets or sets the name of the data source.
        /// </summary>
        /// <value>The name of the pivot table data source.</value>
        [XSerializable] 
        public string PivotTableDataSource
        {
            get { return this.pivotTableDataSource; }
            set { this.pivotTableDataSource = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show single fact].
        /// </summary>
        /// <value><c>true</c> if [show single fact]; otherwise, <c>false</c>.</value>
        [XSerializable] 
        public bool ShowSingleFact
        {
            get { return this.showSingleFact; }
            set { this.showSingleFact = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show table caption].
        /// </summary>
        /// <value><c>true</c> if [show table caption]; otherwise, <c>false</c>.</value>
        [XSerializable] 
        public bool ShowTableCaption
        {
            get { return this.showTableCaption; }
            set { this.showTableCaption = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show repeat text].
        /// </summary>
        /// <value><c>true</c> if [show repeat text]; otherwise, <c>false</c>.</value>
        [XSerializable] 
        public bool ShowRepeatText
        {
            get { return this.showRepeatText; }
            set { this.showRepeatText = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [dimension on every page]
        /// </summary>
        /// <value><c>true</c> if [dimension on every page]; otherwise, <c>false</c>.</value>
        [XSerializable] 
        public bool DimensionOnEveryPage
        {
            get { return this.dimensionOnEveryPage; }
            set { this.dimensionOnEveryPage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto column width].
        /// </summary>
        /// <value><c>true</c> if [auto column width]; otherwise, <c>false</c>.</value>
        [XSerializable] 
        public bool AutoColumnWidth
        {
            get { return this.autoColumnWidth; }
            set { this.autoColumnWidth = value; }
        }

        /// <summary>
        /// Gets or sets the mode of auto row height. See <see cref="PivotTable.AutoRowHeightMode"/>.
        /// </summary>
        /// <value>The auto row height.</value>
        [XSerializable]
        public PivotTable.AutoRowHeightMode AutoRowHeight
        {
            get { return this.autoRowHeight; }
            set { this.autoRowHeight = value; }
        }

        /// <summary>
        /// Gets or sets the height of the row.
        /// </summary>
        /// <value>The height of the row.</value>
        [XSerializable] 
        public int RowHeight
        {
            get { return this.rowHeight; }
            set { this.rowHeight = value; }
        }

        /// <summary>
        /// Gets or sets the caption of the table.
        /// </summary>
        /// <value>The table caption.</value>
        [XSerializable] 
        public string TableCaption
        {
            get { return this.tableCaption; }
            set { this.tableCaption = value; }
        }

        /// <summary>
        /// Gets or sets the nested fields.
        /// </summary>
        /// <value>The nested fields.</value>
        [XSerializable]
        public NestedFieldCollection NestedFields
        {
            get { return this.nestedFields; }
            set { this.nestedFields = value; }
        }
		#endregion

		#region Constructors and destructors
		/// <summary>
		/// Creates an instance of the <see cref="PivotTableWizard"/> class.
		/// </summary>
		public PivotTableWizard() 
		{
            // Created here so the collection is not null unless a caller assigns null.
            this.nestedFields = new NestedFieldCollection();
		}
		#endregion

        #region Methods

        /// <summary>
        /// Show the wizard as a dialog
        /// </summary>
        /// <param name="owner">Owner that creates the wizard</param>
        /// <param name="rds">Report designer service that can be useful for take data source and so on</param>
        /// <returns>Whether the wizard was canceled by user (Cancel) or not (OK)</returns>
        public override DialogResult ShowDialog(Form owner, IReportDesignerService rds)
        {
            // The form is disposed as soon as the modal dialog returns, so the result is read
            // before disposal and the form must not be kept after this call.
            using (PivotTableWizardForm form = new PivotTableWizardForm(this, rds))
            {
                return form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Create a data bands
        /// </summary>
        protected override void CreateDataBands()
        {
            // No separate data bands are created; the whole data area is the single pivot table
            // built here.
            this.BuildPivotTable();
        }

        /// <summary>
        /// Creates a report title.
        /// </summary>
        protected override void CreateReportTitle()
        {
            // This only delegates to the base title, so the pivot table adds nothing to the title.
            base.CreateReportTitle();
        }

		/// <summary>
		/// Builds one pivot table from the wizard's settings and adds it to the page at the current
		/// vertical position.
		/// </summary>
		private void BuildPivotTable()
		{
			PivotTable pt = new PivotTable();	
			// Every run uses the same fixed name.
			pt.Name = "pivotTable1";
			pt.DataSource = this.PivotTableDataSource;
			pt.Layout = this.Layout;
			pt.AutoRowHeight = this.AutoRowHeight;
			// The starting height is eight rows, so the default row height of 30 gives 8 * 30 =
			// 240. The width keeps the table's default X.
			pt.Size = new Framework.Drawing.Vector(pt.Size.X, 8 * this.RowHeight);
			pt.RowHeight = this.RowHeight;
			pt.AutoColumnWidth = this.AutoColumnWidth;
			pt.DimensionOnEveryPage = this.DimensionOnEveryPage;
			pt.ShowRepeatText = this.ShowRepeatText;
			pt.ShowSingleFact = this.ShowSingleFact;
			pt.ShowTableCaption = this.ShowTableCaption;
			pt.TableCaption = this.TableCaption;
			// Styles are referenced by name only, so the report must supply styles with these
			// exact names.
			pt.Styles.EvenRowFactStyle = "EvenRow";
			pt.Styles.OddRowFactStyle = "OddRow";
			pt.Styles.FieldCaptionStyle = "Captions";
			pt.Styles.TotalStyle = "Total";
			pt.Styles.GroupTotalStyle = "GroupTotal";
			pt.Styles.MainTotalStyle = "MainTotal";
			pt.Styles.TableCaptionStyle = "HeaderTitle";
			// Both dimension axes share the "Items" style.
			pt.Styles.XDimensionStyle = "Items";
			pt.Styles.YDimensionStyle = "Items";
			// The table starts at the left edge, at the Y position the base wizard has reached.
			pt.Location = new Framework.Drawing.Vector(0,this.Y);
        	// The wizard's collection is handed to the table as is, with no copy made here.
        	pt.NestedFields = NestedFields;
			Page.Controls.Add(pt);

		}
		#endregion
		#region member data

		/// <summary>
		/// A fresh empty layout is the default until the form or deserialization replaces it.
		/// </summary>
		DataCubeLayout layout = new DataCubeLayout();


		/// <summary>
		/// This stays empty until a data source is chosen, and it is passed to the table unchanged.
		/// </summary>
		private string pivotTableDataSource = string.Empty;


		private bool showSingleFact = true;


		private bool showTableCaption = true;


		private bool showRepeatText = true;


		private bool dimensionOnEveryPage = true;


		private bool autoColumnWidth = false;


		/// <summary>
		/// With no initializer this holds the enum's zero value.
		/// </summary>
		private PivotTable.AutoRowHeightMode autoRowHeight;


		/// <summary>
		/// The default row height also sets the table's starting height.
		/// </summary>
		private int rowHeight = 30;


		private string tableCaption = string.Empty;


        private NestedFieldCollection nestedFields;

		#endregion
	}
}
