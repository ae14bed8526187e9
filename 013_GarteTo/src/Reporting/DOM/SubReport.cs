using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.CodeDom;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Rendering;


namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// SubReportBase is the base class for SubReport and SubReportRef
	/// </summary>
	public abstract class SubReportBase : RegularBand
	{	
		private Document template;
		
		private double shift;

		protected SubReportBase() : base()
		{
		}

		/// <summary>
		/// Returns an instance of the subreport template.
		/// </summary>
		protected abstract Document GetTemplate();

		/// <summary>
		/// Returns no child controls for subreport.
		/// </summary>
		/// <param name="c">not used.</param>
		public override bool IsValidChild(ReportControl c)
		{
			return false;
		}

		/// <summary>
		/// Returns the appropriate color for subreport. 
		/// </summary>
		protected override Color GetSectionCaptionColor()
		{
			return Color.SkyBlue;
		}

		/// <summary>
		/// Renders the content of the current subreport.
		/// </summary>			
		public override void Render()
		{
			RaiseGenerate();
			if (!CheckConditions())
				return;
			
			// In a double-pass run the template loaded on the first pass is reused; otherwise it
			// is loaded again on every render, which also recalculates the parameters.
			if (this.template == null || !Engine.IsDoublePass)
			{
				this.template = GetTemplate();
			}
			
			if (this.template != null)
			{
				// Also covers a template reused from the first pass, which does not go through
				// GetTemplate again.
				Engine.ResolveStyleSheets(this.template);
			}
				

			// A missing template is reported through the engine's Handle rather than thrown.
			if ( this.template != null)
			{
				// The template shares this engine, so NewPage and ColumnDX below act on the host
				// report.
				this.template.Engine = this.Engine;
				
				/* Register the subreport template object since it contains inner page which is not in the Document.Pages collection. Knowing it we can handle
				 * the runtime exceptions raised during the subpages rendering.
				 */
				Document outerTemplate = Engine.SubReportTemplate;
				Page outerPage = Engine.SubReportPage;
				Engine.SubReportTemplate = this.template;
				try
				{
					// Only the second and later visible pages force a new page; the first
					// continues in place unless NewPageBefore is set.
					bool IsFirstPage = true;

					this.template.RaiseGenerateScript();
					
					if (NewPageBefore)
					{
						Engine.NewPage();
					}
				                                
					foreach (Page page in this.template.Pages)
					{
						// Every page is prepared, including those then skipped as invisible.
						page.Prepare();
						if (page.Visible)
						{
							if (!IsFirstPage)
							{
								Engine.NewPage();
							}
							
							IsFirstPage = false;

							Engine.SubReportPage = page;

							page.RaiseGenerateScript();
							IRegularBand[] list = GetSortedBands(page.Controls);
							
							foreach (RegularBandBase child in list)
							{
								// ColumnDX is raised by Shift for each band and restored
								// afterwards, e.g. 10 with Shift 5 renders at 15 and goes back to
								// 10.
								double columnDX = Engine.ColumnDX;
								Engine.ColumnDX += shift;
								
								string initialStyleName = child.StyleName;
								try
								{
									// A band with no style name of its own takes the subreport's
									// style for this render only; the finally block restores the
									// template's value even if Render throws.
									if (!child.ShouldSerializeStyleName())
									{
										child.StyleName = this.StyleName;
									}
									child.Render();
								}
								finally
								{
									if (child.StyleName != initialStyleName)
									{
										child.StyleName = initialStyleName;
									}
								}
								Engine.ColumnDX = columnDX;
							}							
						}
						
					}
					
					if (NewPageAfter)
					{
						Engine.NewPage();
					}
				}
				finally
				{
					// Restored even when rendering throws, so the engine refers to the enclosing
					// template and page again afterwards.
					Engine.SubReportPage = outerPage;
					Engine.SubReportTemplate = outerTemplate;
				}
			}
			else
				Engine.Handle(ReportingExceptionBuilder.SubreportIsNull(this));

		}		

		/// <summary>
		/// Returns true if Visible property is on
		/// </summary>
		protected override bool CheckConditions()
		{	
			return Visible;
		}

		/// <summary>
		/// Subreport will shift by @this value from parent band
		/// </summary>
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[XSerializable]
		[DefaultValue(0.0)]
		[LocalizableDescription("Reporting.Descriptions", "SubReportBase.Shift", "Determines the shift on x-axis.")]
		public double Shift
		{
			get {return this.shift;}
			set{ this.shift = value; }
		}
	}

	/// <summary>
	/// SubReport renders the report template with the specified name inside the current report.
	/// </summary>
	[DefaultBindingProperty("TemplateName")]
	[ToolboxImage(typeof(SubReport))]
	public class SubReport : SubReportBase
	{
		private string templateName;

		private SubReportParameterCollection parameters = new SubReportParameterCollection();

		public SubReport() : base()
		{
		}

		/// <summary>
		/// Name of the template rendered by the subreport.
		/// </summary>
		[DefaultValue("")]
		[LocalizableDescription("Reporting.Descriptions", "SubReport.TemplateName", "Determines template name.")]
		[ReportBindable]
		[Editor(typeof(SubReportNameEditor), typeof(UITypeEditor))]
		[XSerializable]
		public string TemplateName
		{
			get {return this.templateName;}
			set {this.templateName = value;}
		}

		/// <summary>
		/// Parameters passed into the subreport template.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "SubReport.Parameters", "The  transmission of parameters into the sub report template.")]
		[XSerializable]
		public SubReportParameterCollection Parameters
		{
			get {return this.parameters;}
		}

		/// <summary>
		/// Loads the template and passes the calculated parameter values into it.
		/// </summary>
		protected override Document GetTemplate()
		{
			Hashtable values = Calculate();
			Document document = Engine.GetTemplate(TemplateName);
			if (document != null)
			{
				// A subreport nested inside another subreport points at the enclosing template; a
				// top-level one points at the main template.
				document.MasterReportInstance = Engine.SubReportTemplate != null ? Engine.SubReportTemplate : Engine.TemplateDocument;
				Engine.ResolveStyleSheets(document);
				foreach (string name in values.Keys)
				{
					object value = values[name];
					// A null calculated value falls back to this.parameters[name]; if that is null
					// too, the template parameter is left untouched.
					if (value == null)
					{
						value = this.parameters[name];
					}
					if (value != null)
					{
						// Existing template parameters get the new value; names the template lacks
						// are added.
						if (document.Parameters[name] != null)
						{
							document.Parameters[name].Value = value;
						}
						else
						{
							document.Parameters.Add(name, value);
						}
					}
				}
			}
			return document;
		}

		/// <summary>
		/// Paints the band and the template name.
		/// </summary>
		protected override void OnPaint(PaintArguments args)
		{
			base.OnPaint(args);
			using (Font font = new Font("Arial", 25f))
			{
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					string text = TemplateName;
					Brush brush = Brushes.LightBlue;
					// A null or empty TemplateName shows a warning in light coral instead.
					if (text == null || text.Length == 0)
					{
						text = "Template is not defined!";
						brush = Brushes.LightCoral;
					}
					args.Graphics.DrawString(text, font, brush, new RectangleF(0f, 0f, (float)Size.Width, (float)Size.Height), format);
				}
			}
		}

		/// <summary>
		/// Returns the appropriate color for subreport. 
		/// </summary>
		protected override Color GetSectionCaptionColor()
		{
			return Color.LightBlue;
		}

		/// <summary>
		/// Adds the script that calculates the subreport parameters.
		/// </summary>
		public override void GetScripts(ScriptInfoCollection scripts)
		{
			base.GetScripts(scripts);
			if (this.parameters != null)
			{
				ScriptInfo info = new ScriptInfo();
				info.Control = this;
				info.EventArgType = typeof(CalculateSubReportParameterEventArgs);
				info.EventDelegateType = typeof(CalculateSubReportParameterEventHandler);
				info.EventName = "CalculateParameters";
				CodeStatementCollection statements = new CodeStatementCollection();
				for (int i = 0; i < Parameters.Count; i++)
				{
					SubReportParameter parameter = Parameters[i];
					CodeStatement statement = GetSubReportParameterStatement(parameter);
					statement.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma(string.Format("Parameters[{0}].Expression", i));
					statements.Add(statement);
				}
				info.Statements = statements;
				scripts.Add(info);
			}
		}

		private CodeStatement GetSubReportParameterStatement(SubReportParameter parameter)
		{
			CodeMethodReferenceExpression method = new CodeMethodReferenceExpression(new CodeArgumentReferenceExpression("e"), "Add");
			// The expression is inserted as raw source code, not a quoted string, so it must
			// compile as an expression in the script.
			CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(method, new CodeExpression[] { new CodePrimitiveExpression(parameter.Name), new CodeSnippetExpression(parameter.Expression) });
			return new CodeExpressionStatement(invoke);
		}

		/// <summary>
		/// Occurs when the subreport parameter values are calculated.
		/// </summary>
		public event CalculateSubReportParameterEventHandler CalculateParameters;

		/// <summary>
		/// Raises the CalculateParameters event.
		/// </summary>
		protected virtual void OnCalculateParameters(CalculateSubReportParameterEventArgs e)
		{
			if (CalculateParameters != null)
			{
				CalculateParameters(this, e);
			}
		}

		/// <summary>
		/// Values come only from CalculateParameters handlers; with none attached, the table is
		/// whatever the event args were created with.
		/// </summary>
		private Hashtable Calculate()
		{
			CalculateSubReportParameterEventArgs e = new CalculateSubReportParameterEventArgs();
			OnCalculateParameters(e);
			return e.ParameterValues;
		}
	}
}
