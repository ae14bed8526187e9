using System;
using System.IO;
using System.Xml;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Design;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents a report template document.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(DocumentTypeConverter))]
	public class Document: ReportComponent, ISerializable
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Document"/> class.
		/// </summary>
		public Document()
		{
			this.DocumentGuid = Guid.Empty;
			this.pages = new PageCollection(this);
		}

		/// <summary>
		/// Creates and initializes new instance of the <see cref="Document"/> class using serialization info and streaming context.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		protected Document(SerializationInfo info, StreamingContext context) : this()
		{
			byte[] data = (byte[])info.GetValue("Data", typeof(byte[]));
			if (data != null)
			{
				Document document = null;
				Stream data2Parse = new MemoryStream(data);

				XmlTextReader reader = new XmlTextReader(data2Parse);
				// With no resolver, the probe does not fetch external resources such as DTDs
				// referenced by the template.
				reader.XmlResolver = null;
				// This only advances to the root element so its version attribute can be read. The
				// rest of the XML is parsed by XSerializationManager.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
						break;
				}				
				// A missing or empty version attribute on the root element marks an older
				// template. It is converted into a new stream before it is read.
				string version = reader.GetAttribute("version");
				// The probing reader has consumed part of the stream, so it is rewound before
				// conversion or deserialization reads it again from the start.
				data2Parse.Position = 0;
				if (version == null || version.Length ==  0)
				{
					Stream converterStream = new MemoryStream();
					DocumentConverter.Convert(data2Parse, converterStream);
					converterStream.Position = 0;
					
					data2Parse = converterStream;
					
					String convertMsg = Language.CurrentLanguage.GetString(
						"Reporting.Designer.ReportDesigner", 
						"TemplateHasBeenConverted2.xformat!", 
						"The template has been converted to Report" +
						" Sharp-Shooter 2.x format!");

					// The message box opens during deserialization each time an old template is
					// loaded, so loading blocks until the user dismisses it.
					MessageBox.Show(
						 convertMsg,
						"Information",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
				document = 
					(Document)XSerializationManager.Read(data2Parse);

				// If the stream yields no document, this instance keeps the defaults set by the
				// parameterless constructor.
				if (document != null)
					Assign(document);
			}
		}
		
		#endregion 

		#region ISerializable Members
		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The whole document is stored as one XML byte array under the key "Data". The
			// serialization constructor reads the same key, so the two must stay in step.
			Stream dataStream = new MemoryStream();
			XSerializationManager.Write(this, dataStream);
			info.AddValue("Data", ((MemoryStream)dataStream).ToArray(), typeof(byte[]));
		}
		#endregion

		#region Methods
		/// <summary>
		/// Assigns the constant values of the given object into the current one.
		/// </summary>
		/// <param name="source">The source of assignment.</param>
		public virtual void Assign(Object source)
		{
			// The cast throws InvalidCastException if source is not a Document.
			Document doc = (Document)source;

			// Graphics settings are cloned, but StyleSheet below is assigned by reference, so both
			// documents share one style sheet.
			GraphicsSettings = (GraphicsSettings)doc.GraphicsSettings.Clone();
			GridStep = doc.GridStep;
			MetricUnit = doc.MetricUnit;
			Name = doc.Name;
			SnapToGrid = doc.SnapToGrid;
			ScriptLanguage = doc.ScriptLanguage;
			ShowGrid = doc.ShowGrid;
			ShowObjectBounds = doc.ShowObjectBounds;
			DoublePass = doc.DoublePass;
			CommonScript = doc.CommonScript;
			IsTemplate = doc.IsTemplate;
			MetricUnit = doc.MetricUnit;
			// This is assigned after ScriptLanguage, so a non-empty provider on the source
			// overrides the script language copied above and leaves it at Custom.
			this.CustomLanguageProvider = doc.CustomLanguageProvider;
			Title = doc.Title;
			Description = doc.Description;
			GenerateScript = doc.GenerateScript;
			ImportsString = doc.ImportsString;
			CompilerVersion = doc.CompilerVersion;
			InvalidRenderLength = doc.InvalidRenderLength;
			DocumentGuid = doc.DocumentGuid;
			StyleSheet = doc.StyleSheet;
			MasterReport = doc.MasterReport;

			// Pages, parameters and data sources are appended to this document's collections and
			// not replaced. Anything already present stays.
			foreach (Page docPage in doc.Pages)
				this.Pages.Add(docPage);

			foreach (Parameter docParam in doc.Parameters)
				this.Parameters.Add(docParam);

			foreach (DocumentDataSource docDataSource in doc.DataSources)
				this.DataSources.Add(docDataSource);
		}
		#endregion

		#region Document Properties

		/// <summary>
		/// Determines the master report name.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.MasterReport", "Determines the master report name.")]
		[Editor(typeof(SubReportNameEditor), typeof(UITypeEditor))]		
		[DefaultValue("")]
		[Category("Appearance")]
		[XSerializable()]
		public string MasterReport
		{
			get
			{
				return this.masterReport;
			}
			set
			{
				this.masterReport = value;
			}
		}
		private string masterReport = string.Empty;

		/// <summary>
		/// Determines the graphics settings to display controls in the given document.
		/// </summary>
		[XSerializable()]
		[LocalizableDescription("Reporting.Descriptions", "Document.GraphicsSettings", "Determines the graphics settings to display controls in the given document.")]
		[Category("Appearance")]
		public GraphicsSettings GraphicsSettings
		{
			get
			{
				return this.graphicsSettings;
			}

			set
			{
				graphicsSettings = 
					Atom.GetImmutableOrNull(value) as GraphicsSettings;
			}
		}

		private GraphicsSettings graphicsSettings = new GraphicsSettings();

		
		///<exclude/>
		[ExcludeDocumentation]
		public bool ShouldSerializeGraphicsSettings()
		{
			return !this.GraphicsSettings.IsDefault();
		}

		///<exclude/>
		[ExcludeDocumentation]
		public void ResetGraphicsSettings()
		{
			GraphicsSettings settings = new GraphicsSettings();
			settings.CompositingQuality = 
				System.Drawing.Drawing2D.CompositingQuality.Default;
			settings.InterpolationMode = 
				System.Drawing.Drawing2D.InterpolationMode.Default;
			settings.SmoothingMode = 
				System.Drawing.Drawing2D.SmoothingMode.Default;
			settings.TextRenderingHint = 
				System.Drawing.Text.TextRenderingHint.SystemDefault;

			this.GraphicsSettings = settings;
		}

		/// <summary>
		/// Gets the report template pages.
		/// </summary>
		[XSerializable()]
		[Browsable(false)]
		public PageCollection Pages
		{
			get { return this.pages; }
		}

		private PageCollection pages;

		/// <summary>
		/// Determines the document parameters.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.Parameters", "Determines the document parameters.")]
		[XSerializable()]
		public ParameterCollection Parameters
		{
			get { return this.parameters; }
		}
		
		private ParameterCollection parameters = new ParameterCollection();


		/// <summary>
		/// Indicates the measure unit for the document.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.MetricUnit", "Indicates the measure unit for the document.")]
		[XSerializable]
		[System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
		[DefaultValue(typeof(Unit), "Centimeter")]
		public Unit MetricUnit
		{
			get
			{
				return this.metricUnit;
			}
			set
			{
				this.metricUnit = value;
			}
		}

		private Unit metricUnit = Unit.Centimeter;

		[XSerializable]
		[Browsable(false)]
		public bool IsTemplate
		{
			get
			{
				return this.isTemplate;
			}
			set
			{
				this.isTemplate = value;
			}
		}

		private bool isTemplate = true;
		/// <summary>
		/// Indicates whether the object bounds should be displayed in the design mode.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.ShowObjectBounds", "Indicates whether the object bounds should be displayed in the design mode.")]
		[XSerializable]
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool ShowObjectBounds
		{
			get
			{
				return this.showObjectBounds;
			}
			set
			{
				this.showObjectBounds = value;
			}
		}

		private bool showObjectBounds = true;

		/// <summary>
		/// Indicates whether the grid should be displayed in the design mode.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.ShowGrid", "Indicates whether the grid should be displayed in the design mode.")]
		[XSerializable]
		[DefaultValue(true)]
		[Category("Grid Settings")]
		public bool ShowGrid
		{
			get
			{
				return this.showGrid;
			}
			set
			{
				this.showGrid = value;
			}
		}

		private bool showGrid = true;

		/// <summary>
		/// Indicates whether objects should be snapped to grid in the design mode.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.SnapToGrid", "Indicates whether objects should be snapped to grid in the design mode.")]
		[XSerializable]
		[DefaultValue(true)]
		[Category("Grid Settings")]
		public bool SnapToGrid
		{
			get
			{
				return this.snapToGrid;
			}
			set
			{
				this.snapToGrid = value;
			}
		}

		private bool snapToGrid = true;

		/// <summary>
		/// Determines the step of the grid.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.GridStep", "Determines the step of the grid.")]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[XSerializable]
		[DefaultValue(Document._defaultGridStep)]
		[Category("Grid Settings")]
		public double GridStep
		{
			get
			{
				return this.gridStep;
			}
			set
			{
				// Values below 5 are clamped, not rejected. For example 2 and -10 both become 5.
				if (value < _minGridStep)
					gridStep = _minGridStep;
				else
					gridStep = value;
			}
		}
		const double _minGridStep = 5;
		/// <summary>
		/// 1.5 cm / 2.54 = 0.5906 in, and × 100 gives 59.055, so the step is measured in hundredths
		/// of an inch. The minimum of 5 is then about 1.27 mm.
		/// </summary>
		const float _defaultGridStep = 59.05512f; // 1.5 cm

		private double gridStep = _defaultGridStep;

		/// <summary>
		/// Determines script language for the report template.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.ScriptLanguage", "Determines script language for the report template.")]
		[XSerializable()]
		[Category("Script")]
		[DefaultValue(ScriptLanguage.VisualBasicNET)]
		public ScriptLanguage ScriptLanguage
		{
			get { return this.scriptLanguage; }
			set { this.scriptLanguage = value; }
		}

		private ScriptLanguage scriptLanguage;

		/// <summary>
		/// Determines version for the compiler which is used for the compilation of the document template scripts.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.CompilerOptions", "Determines version for the compiler which is used for the compilation of the document template scripts.")]
		[XSerializable]
		[Category("Script")]
		[DefaultValue("")]
		public string CompilerVersion
		{
			get
			{
				return this.compilerVersion;
			}
			set
			{
				this.compilerVersion = value;
			}
		}

		private string compilerVersion = string.Empty;


		/// <summary>
		/// Determines full name of the custom script language provider.
		/// Allows to use any .NET language as a script language for Report 
		/// Sharp-Shooter.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.CustomLanguageProvider", "Determines full name of the custom script language provider. Allows to use any .NET language as a script language for Report Sharp-Shooter.")]
		[XSerializable]
		[Category("Script")]
		[DefaultValue("")]
		public string CustomLanguageProvider
		{
			get
			{
				return this.customLanguageProvider;
			}
			set
			{
				this.customLanguageProvider = value;
				// Any value other than string.Empty, null included, switches ScriptLanguage to
				// Custom. Clearing the provider back to empty leaves ScriptLanguage as it was.
				if (value != string.Empty)
					this.scriptLanguage = ScriptLanguage.Custom;
			}
		}

		private string customLanguageProvider = string.Empty;


		/// <summary>
		/// Determines code of the main script sections.
		/// Allows you to declare global script variables as well as 
		/// functions and procedures.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.CommonScript", "Determines code of the main script sections. Allows you to declare global script variables as well as functions and procedures.")]
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
		[XSerializable]
		[Category("Script")]
		[DefaultValue("")]
		public string CommonScript
		{
			get
			{
				return this.commonScript;
			}
			set
			{
				this.commonScript = value;
			}
		}

		private string commonScript = string.Empty;

		/// <summary>
		/// Indicates whether second rendering pass should be executed.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.DoublePass", "Indicates whether second rendering pass should be executed.")]
		[XSerializable]
		[DefaultValue(false)]
		[Category("Behaviour")]
		public bool DoublePass
		{
			get
			{
				return this.doublePass;
			}
			set
			{
				this.doublePass = value;
			}
		}

		private bool doublePass = false;

		/// <summary>
		/// Defines the behavior in case when the pages render length 
		/// differs on different passes of document generation. 
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.InvalidRenderLength", "Defines the behavior in case when the pages render length  differs on different passes of document generation.")]
		[XSerializable]
		[DefaultValue(InvalidRenderLength.Ignore)]
		[Category("Behaviour")]
		public InvalidRenderLength InvalidRenderLength
		{
			get { return this.invalidRenderLength; }
			set { this.invalidRenderLength = value; }
		}

		private InvalidRenderLength invalidRenderLength = 
			InvalidRenderLength.Ignore;

		/// <summary>
		/// Determines  style sheet for the document.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.StyleSheet", "Determines style sheet for the document.")]
		[XSerializable]
		[Category("Render")]
		public StyleSheet StyleSheet
		{
			get
			{
				return this.styleSheet;
			}
			set
			{
				this.styleSheet = value;
			}
		}

		private StyleSheet styleSheet = new StyleSheet();


		/// <summary>
		/// Determines code of the script that will be invoked before
		/// document is rendered.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.GenerateScript", "Determines code of the script that will be invoked before document is rendered.")]
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
		[XSerializable]
		[DefaultValue("")]
		[Category("Script")]
		public string GenerateScript
		{
			get { return this.generateScript; }
			set { this.generateScript = value; }
		}

		private string generateScript = string.Empty;


		/// <summary>
		/// Determines collection of the used namespaces.
		/// Allows to use any namespaces available in the current application.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.Imports", "Determines collection of the used namespaces. Allows to use any namespaces available in the current application.")]
		[Editor(typeof(TextEditor), typeof(UITypeEditor))]
		[Category("Script")]
		public string Imports
		{
			// This shares its field with ImportsString. Only ImportsString is marked for XML
			// serialization, while this property is the one shown in the property grid.
			get
			{
				return importsString;
			}
			set
			{
				importsString = value;
			}
		}

		/// <summary>
		/// Mirrors to importsString field.
		/// </summary>
		[XSerializable]
		[DefaultValue("")]
		[Browsable(false)]
		public string ImportsString
		{
			get { return importsString; }
			set { importsString = value; }
		}

		private string importsString = string.Empty;

		/// <summary>
		/// Determines the report template description.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.Description", "Determines the document description.")]
		[Editor(typeof(TextEditor), typeof(UITypeEditor))]
		[XSerializable()]
		[DefaultValue("")]
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		private string description = string.Empty;

		/// <summary>
		/// Determines the report template title.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.Title", "Determines the document title.")]
		[Editor(typeof(TextEditor), typeof(UITypeEditor))]
		[XSerializable()]
		[DefaultValue("")]
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		private string title = string.Empty;

		/// <summary>
		/// Gets or sets the rendering engine where the current document exists.
		/// </summary>
		[Browsable(false)]
		public RenderEngine Engine
		{
			get
			{
				return this.engine;
			}
			set
			{
				this.engine = value;
			}
		}
		
		private RenderEngine engine = null;
		  

		[Browsable(false)]
		internal Document MasterReportInstance
		{
			get { return this.masterReportInstance; }
			set { this.masterReportInstance = value; }
		}
		private Document masterReportInstance = null;

		/// <summary>
		/// Determines the document data sources.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "Document.DataSources", "Determines the document data sources.")]
		[Editor(typeof(DocumentDataSourceEditor), typeof(UITypeEditor))]
		[XSerializable()]
		public DocumentDataSourceCollection DataSources
		{
			get { return this.dataSources; }
			set 
			{
				if ( value == null)
					ExceptionBuilder.ArgumentNull("value");
				
				this.dataSources = value;
			}
		}
		private DocumentDataSourceCollection dataSources = 
			new DocumentDataSourceCollection();

		#endregion

		#region Render Production Template
		/// <summary>
		/// Populates the properties of the production template 
		/// from the source template.
		/// </summary>
		/// <param name="productionDocument">The production document.</param>
		private void PopulateProperties(Document productionDocument)
		{
			productionDocument.GraphicsSettings =
				new GraphicsSettings(this.GraphicsSettings);

			productionDocument.Name = this.Name;
			// The production document is a rendered result, not a template, so it is marked as
			// such and has grid display and snapping turned off.
			productionDocument.IsTemplate = false;
			productionDocument.MetricUnit = this.MetricUnit;
			productionDocument.Description = this.Description;
			productionDocument.Title = this.Title;

			productionDocument.SnapToGrid = false;
			productionDocument.ShowGrid = false;
			productionDocument.GridStep = this.GridStep;

			// The production document gets its own style sheet holding clones, so renaming styles
			// for the prefix does not touch the template's styles.
			productionDocument.StyleSheet = new StyleSheet();
			productionDocument.StyleSheet.Title = this.StyleSheet.Title;
			productionDocument.StyleSheet.Description = 
				this.StyleSheet.Description;

			// Engine must be set before rendering, or this throws NullReferenceException.
			string stylePrefix = Engine.GetStylePrefix(this);
			foreach (Style style in this.StyleSheet.Styles)
			{
				Style prodStyle = (Style)style.Clone();
				// With a prefix, "Sub" and style "Header" give "Sub.Header". An empty prefix keeps
				// the original names.
				if (stylePrefix != string.Empty)
					prodStyle.Name = stylePrefix + "." + style.Name;

				productionDocument.StyleSheet.Styles.Add(prodStyle);
			}

			foreach (Parameter prm in this.Parameters)
				productionDocument.Parameters.Add(prm.Clone());
		}

		/// <summary>
		/// Creates an instance of the report template with run-time data placed into it.
		/// </summary>
		/// <returns>The result of the report template rendering.</returns>
		public Document RenderInstance()
		{
			Document productionDocument = new Document();
			// The engine is told about the result document before any page renders, so pages can
			// write into it.
			Engine.ProductionDocument = productionDocument;

			return this.RenderInstance(productionDocument);
		}

		/// <summary>
		/// Creates an instance of the report template with run-time data placed into it.
		/// </summary>
		/// <returns>The result of the report template rendering.</returns>
		internal Document RenderInstance(Document result)
		{
			// perform generate the report content
			RaiseGenerate();
			
			this.PopulateProperties(result);

			foreach (Page templatePage in this.Pages)
			{
				// render the page and add it to the result production document
				Engine.TemplatePage = templatePage;
				templatePage.Render();
				// Invisible pages still render, but the engine does not move to a new page for
				// them.
				if (templatePage.Visible)
					Engine.NextPage();
			}
			
			// The last result page is dropped when the engine flags it as clear and it is not the
			// first page instance. The count check keeps RemoveAt from getting -1 on an empty
			// result.
			if (Engine.isFirstPageInstance == false && Engine.IsClearPage &&
				result.Pages.Count >0)
				result.Pages.RemoveAt(result.Pages.Count - 1);

			return result;
		}
		#endregion

		/// <summary>
		/// Occurs when report content is generated.
		/// </summary>
		public event EventHandler Generate;

		/// <summary>
		/// Raises the <see cref="E:Generate"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnGenerate(EventArgs e)
		{
			if (Generate != null)
			{
				// A failing Generate handler does not propagate directly. It is wrapped as a
				// script failure and passed to Engine.Handle, which needs Engine to be set.
				try
				{
					Generate(this, e);
				}
				catch(Exception exc)
				{
					Engine.Handle(ReportingExceptionBuilder.DocumentScriptFailed("Generate", exc));
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:Generate"/>
		/// </summary>
		protected void RaiseGenerate()
		{
			OnGenerate(new EventArgs());
		}
		/// <summary>
		/// This raises the same event as RaiseGenerate and is reachable from inside the assembly.
		/// </summary>
		internal void RaiseGenerateScript()
		{
			OnGenerate(new EventArgs());
		}

		/// <summary>
		/// Gets scripts from document.
		/// </summary>
		/// <param name="scripts"><see cref="ScriptInfoCollection"/> that contains scripts.</param>
		public override void GetScripts(ScriptInfoCollection scripts)
		{
			base.GetScripts(scripts);

			// A Generate script entry is added only when the text is not string.Empty. A null text
			// is still added.
			if (this.generateScript != string.Empty)
			{
				ScriptInfo info = new ScriptInfo();
				info.Control = this;
				info.EventArgType = typeof(EventArgs);
				info.EventDelegateType = typeof(EventHandler);
				info.EventName = "Generate";
				info.ScriptText = this.GenerateScript;

				scripts.Add(info);
			}
		}

		/// <summary>
		/// Gets the report control using the given name.
		/// </summary>
		/// <param name="controlName">The name of the report control.</param>
		/// <returns>Report control.</returns>
		public ReportControl ControlByName(string controlName)
		{
			// Pages are searched in order and the first match wins, so a duplicate name on a later
			// page is never returned. Returns null when nothing matches.
			foreach (Page page in this.Pages)
			{
				ReportControl ret = page.ControlByName(controlName);
				if (ret != null)
					return ret;
			}

			return null;
		}

		/// <summary>
		/// Finds the style object in the document.
		/// </summary>
		internal Style FindStyle(string styleName, out Document styleOwner)
		{
			// A null style sheet skips straight to the master report lookup.
			if (this.StyleSheet != null)
			{
				Style style = this.StyleSheet.Styles[styleName];
				if (style != null)
				{
					styleOwner = this;
					return style;
				}
			}

			// A style missing from this sheet is looked up through the master report chain.
			// styleOwner reports which document holds it and is null when none does.
			if (MasterReportInstance != null)
				return MasterReportInstance.FindStyle(styleName, out styleOwner);
			else
				styleOwner = null;
			return null;
		}

		#region Document GUID for Templates History
		/// <summary>
		/// Gets or sets the unique report document identifier.
		/// </summary>
		[XSerializable]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Guid DocumentGuid
		{
			get { return this.documentGuid; }
			set
			{
				// An empty GUID is replaced with a new one, so the property never holds Guid.Empty
				// after any set. The constructor relies on this to give every document its own
				// identifier, and a template saved with an empty GUID gets a new one on load.
				if (value.Equals(Guid.Empty))
				{
					this.documentGuid = Guid.NewGuid();
					return;
				}

				this.documentGuid = value;
			}
		}
		private Guid documentGuid;
		#endregion
	}
}
