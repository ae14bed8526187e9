using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using GarteTo.Framework.Drawing;

namespace GarteTo.Charts.Windows.Forms
{
	/// <summary>
	/// Represents a source of data binding for charts.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class ChartDataSource : Component
	{
		/// <summary>
		/// To create new <see cref="ChartDataSource"/> object and place it into <paramref name="container"/>.
		/// </summary>
		/// <param name="container">Container for current object.</param>
		public ChartDataSource(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// To create new <see cref="ChartDataSource"/> object.
		/// </summary>
		public ChartDataSource()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// To create new <see cref="ChartDataSource"/> object.
		/// </summary>
		/// <param name="dataSource">Object that is a date source.</param>
		/// <param name="dataSourceName">The string value that represents
		/// the name of data binding of <see cref="ChartDataSource"/>.</param>
		public ChartDataSource(object dataSource, string dataSourceName) : this()
		{
			this.DataSource = dataSource;
			this.DataSourceName = dataSourceName;
		}

		#region Component Designer generated code
		///<exclude/>
		private System.ComponentModel.Container components = null;

		
		///<exclude/>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on explicit disposal, not when disposing is
			// false.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// The type converter and editors are named by string, so System.Design is loaded only when
		/// a designer asks for them.
		/// </summary>
		object dataSource = null;
		/// <summary>
		/// Gets or sets a data source.
		/// </summary>
		[Category("Data")]
		[TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design")]
		[Editor("System.Windows.Forms.Design.DataSourceListEditor, System.Design",
			"System.Drawing.Design.UITypeEditor, System.Drawing")]
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("DataGridDataSourceDescr")]
		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}
		
		/// <summary>
		/// Null by default here, while SeriesDataBindingHelper defaults to empty; the helper treats
		/// both as no member.
		/// </summary>
		string dataMember = null;
		/// <summary>
		/// Gets or sets the string value that identifies the member of the data source
		/// that returns the collection to draw data points from.
		/// </summary>
		[Category("Data")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		[DefaultValue(null)]
		[Description("DataGridDataMemberDescr")]
		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value; }
		}

		string dataSourceName = String.Empty;
		/// <summary>
		/// Gets or sets the string value that represents the name of data source.
		/// </summary>
		[DefaultValue("")]
		public string DataSourceName
		{
			get {return dataSourceName;}
			set {dataSourceName = value;}
		}
	}
}
