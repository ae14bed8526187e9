/*
 * A report text control that holds HTML-like formatted text, lays it out through FormattedText and
 * can split itself at a height limit. At design time GetScripts scans the text for "{=expr}"
 * markers, sizes the Values array to match and emits a CalculateValues handler that assigns each
 * expression. At generation Prepare replaces "{!field}" markers with data values, raises
 * CalculateValues and puts the expression results into productionText, which Render copies into a
 * fresh production control. The cached fText is dropped on changes to text, font, alignment, fill,
 * style name or size, and is rebuilt when painting. Break uses a nested builder that writes back
 * as markup only the lines that fit, and marks the paragraphs that are cut at the split.
 */
using System;
using System.ComponentModel;
using System.CodeDom;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Text;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Rendering;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Licensing;

namespace GarteTo.Reporting.DOM
{
  #region AdvancedText

  /// <summary>
  /// Represents a text control that can display a formatted text.
  /// </summary>
  /// <remarks class="understand">
  /// <para>Use <see cref="TextControl.Text"/> property to specify a formatted text for the <b>AdvancedText</b> object.
  /// Notice that the formatted text can contain expressions and the values
  /// of these expressions will be inserted to the object at report generation time.</para>
  /// <para>An instance of the class consits of exactly one paragraph.
  /// Every paragraph consits of one or more ordinary text portions.
  /// Many <b>TextControl</b> properties like <see cref="TextControl.Font"/>,
  /// <see cref="TextControl.TextFill"/> or <see cref="Alignment"/> serve as default values
  /// of corresponding formatting properties in the formatted text.</para>
  /// </remarks>
  /// <example>
  /// <para>This code creates a control and specifies formatted text.</para>
  /// <code language="CS">
  /// AdvancedText text = new AdvancedText();
  /// // Create a header for control object
  /// text.Text = "&lt;h4 align=\"center\"&gt;The simple &lt;font face=\"Comic Sans MS\" color=\"Blue\" size=\"1\"&gt;TextControl&lt;/font&gt; control for printing&lt;/h4&gt;&lt;br&gt;" +
  ///     "&lt;p&gt;The capabilities of &lt;b&gt;text&lt;/b&gt;, &lt;i&gt;italic&lt;/i&gt; and underlined are come out active.&lt;br&gt;The length of the line is limited by size of the &lt;br&gt;" +
  ///     "&lt;/p&gt;&lt;br&gt;&lt;br&gt;&lt;pre align=\"justify\" indent=\"596.06585\"&gt;" +
  ///     "Now we put together a list.\rSuperAtom\tionizator\r   RemoveLead\rCold fusion";
  /// </code>
  /// <code language="VB">
  /// Dim text As New AdvancedText
  /// 
  /// ' Create a header for control object
  /// text.Text = "&lt;h4 align=""center""&gt;The simple &lt;font face=""Comic Sans MS"" color=""Blue"" size=""1""&gt;TextControl&lt;/font&gt; control for printing&lt;/h4&gt;&lt;br&gt;" &amp; _
  ///             "&lt;p&gt;The capabilities of &lt;b&gt;text&lt;/b&gt;, &lt;i&gt;italic&lt;/i&gt; and underlined are come out active.&lt;br&gt;The length of the line is limited by size of the &lt;br&gt;" &amp; _
  ///             "&lt;/p&gt;&lt;br&gt;&lt;br&gt;&lt;pre align=""justify"" indent=""596.06585""&gt;" &amp; _
  ///             "Now we put together a list.&lt;br&gt;SuperAtom&lt;tab&gt;ionizator&lt;br&gt;   RemoveLead&lt;br&gt;Cold fusion"
  /// </code>
  /// <para>Before report generation we need to set expression values like this.</para>
  /// <code language="CS">
  /// AdvancedText text = new AdvancedText();
  /// // Create a expression values
  /// for (int i = 0; i &lt; text.Values.Length; i++)
  /// 	text.Values[i].Value = new Decimal(125 * Math.Cos(i * Math.PI / 5));
  /// </code>
  /// <code language="VB">
  /// Dim text As New AdvancedText
  /// 
  /// ' Create a expression values
  /// For i As Integer = 0 To text.Values.Length - 1
  /// 	text.Values(i).Value = CType(125 * Math.Cos(i * Math.PI / 5), Decimal)
  /// Next
  /// </code>
  /// </example>
  /// <example>
  /// <para>Using of events.</para>
  /// <code language="CS">
  /// private void report_CreateControlInstance(object sender, GarteTo.Reporting.DOM.CreateControlInstanceEventArgs e)
  /// {
  /// 	if (e.ControlType == typeof(AdvancedText))
  /// 		e.ControlInstance = new AdvancedTextEx();
  /// }
  ///
  ///	public class AdvancedTextEx : AdvancedText
  /// {
  ///		public AdvancedTextEx()
  ///		{
  ///			this.CalculateValues += delegate
  ///			{
  ///				foreach (ExpValue value in this.Values)
  ///				{
  ///					value.Value = string.Format("{0:00000}", (DateTime.Now.Ticks / 1000) % 50000);
  ///				}
  ///			};
  ///		}
  ///	}
  /// </code>
  /// <code language="VB">
  /// Private Sub report_CreateControlInstance(ByVal sender As Object, ByVal e As GarteTo.Reporting.DOM.CreateControlInstanceEventArgs)
  /// 	If e.ControlType Is GetType(AdvancedText) Then
  ///		    e.ControlInstance = New AdvancedTextEx()
  ///   End If
  /// End Sub
  ///
  /// Public Class AdvancedTextEx
  /// 	Inherits AdvancedText
  ///
  /// 	Public Sub New()
  /// 		AddHandler Me.CalculateValues, AddressOf _Me_CalculateValues
  /// 	End Sub
  ///
  /// 	Private Sub _Me_CalculateValues(ByVal as Object, ByVal e As System.EventArgs)
  /// 		For Each value As ExpValue In Me.Values
  /// 			value.Value = String.Format("{0:00000}", CDate(DateTime.Now.Ticks / 1000) Mod 50000)
  ///		    Next
  ///		End Sub
  /// End Class
  /// </code>
  /// </example>
  [ToolboxImage(typeof(AdvancedText))]
  [DefaultBindingProperty("Text")]
  public class AdvancedText : TextControl, IBreakable
  {
    #region AdvancedText()

    /// <summary>
    /// Creates an instance of the <see cref="AdvancedText"/> control.
    /// </summary>
    public AdvancedText()
    {
    }
    
    #endregion

    #region properties

    /// <summary>
    /// Gets or sets HTML text for output.
    /// </summary>
    [XSerializable]
    [ReportBindable]
    [ParenthesizePropertyName(false)]
    [DefaultValue("")]
    [Editor(typeof(FormattedTextEditor), typeof(UITypeEditor))]
    [Category("Appearance")]
    [LocalizableDescription("Reporting.Descriptions", "AdvancedText.Text", "Html text for output.")]
    public string Text
    {
      get
      {
        return text;
      }
      set
      {
        // The cached layout is cleared only when the string really changes, so setting the same
        // text again keeps the existing fText.
        if (value != text)
        {
          text = value;
          fText = null;
        }
      }
    }

    /// <summary>
    /// Gets or sets RTF text for output.
    /// </summary>
    [Category("Appearance")]
    [ReportBindable]
    [Browsable(false)]
    public string Rtf
    {
      set
      {
        // The cached fText is reused (cleared) when it exists, so the RTF content is parsed into
        // that object, and Text is then set from its HTML form.
        if (fText == null)
        {
          fText = new FormattedText();
        }
        else
        {
          fText.Clear();
        }
        RtfReader reader = new RtfReader();
        reader.AppendText(fText, value);
        // Newlines in the generated HTML become CRLF and outer whitespace is trimmed. The backing
        // field is written directly, so fText keeps the RTF-built layout instead of being cleared
        // as the Text setter would do.
        text = fText.GetHtmlText().Replace("\n", "\r\n").Trim();
      }
    }

    /// <summary>
    /// Gets array of <see cref="ExpValue"/> structures containing expression values.
    /// </summary>
    [ExcludeDocumentation]
    [Browsable(false)]
    public ExpValue[] Values
    {
      get
      {
        return values;
      }
    }

    /// <summary>
    /// Gets or sets whether this control is breakable.
    /// </summary>
    [XSerializable]
    [DefaultValue(false)]
    [Category("Render")]
    [LocalizableDescription("Reporting.Descriptions", "AdvancedText.CanBreak", "Indicates whether this control is breakable.")]
    public bool CanBreak
    {
      get
      {
        return canBreak;
      }
      set
      {
        canBreak = value;
      }
    }

    #endregion

    #region private fields

    /// <summary>
    /// Source text as authored, which may still contain "{!field}" and "{=expr}" markers.
    /// </summary>
    private string text = string.Empty;

    /// <summary>
    /// One entry per "{=...}" match, rebuilt by GetScripts. It stays empty until then, and an empty
    /// array makes PrepareProductionText skip the expression pass.
    /// </summary>
    private ExpValue[] values = new ExpValue[0];

    private HtmlReader reader = new HtmlReader();
    /// <summary>
    /// Layout cache used by PaintText. It is set to null to force a rebuild and is rebuilt only
    /// when null or when the style object changes.
    /// </summary>
    private FormattedText fText = new FormattedText();

    /// <summary>
    /// Text after field and expression substitution. It is filled by PrepareProductionText and read
    /// by CalculateTextHeight and PopulateProperties.
    /// </summary>
    private string productionText = string.Empty;

    /// <summary>
    /// Compared by reference with GetStyle() in PaintText to detect a style switch.
    /// </summary>
    private Style lastRenderStyle;

    private bool canBreak;
    #endregion

    #region GetFormattedText()

    [ExcludeDocumentation]
    public FormattedText GetFormattedText()
    {
      return GetFormattedText(text);
    }

    /// <summary>
    /// Builds a fresh layout from the given string. Horizontal alignment comes from the column of
    /// TextAlign and vertical alignment from its row. For example, BottomRight gives Right and
    /// Bottom, and MiddleLeft gives Left and Center.
    /// </summary>
    private FormattedText GetFormattedText(string text)
    {
      FormattedText fText = new FormattedText();
      HtmlReader reader = new HtmlReader();

      ParagraphAlignment pAlign = ParagraphAlignment.Left;
      if (TextAlign == ContentAlignment.BottomCenter || TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.TopCenter)
      {
        pAlign = ParagraphAlignment.Center;
      }
      if (TextAlign == ContentAlignment.BottomRight || TextAlign == ContentAlignment.MiddleRight || TextAlign == ContentAlignment.TopRight)
      {
        pAlign = ParagraphAlignment.Right;
      }
      // Any alignment not in the center or right column falls through to Left.
      reader.DefaultParagraphStyle = new ParagraphStyle(pAlign);

      // Without a Font no default text style is set, so the reader's own default applies. TextFill
      // only supplies a color when a Font is present.
      if (Font != null)
      {
        FontDescriptor fDesc = new FontDescriptor(Font);

        if (TextFill != null)
        {
          reader.DefaultTextStyle = new TextStyle(fDesc, TextFill.GetReplaceColor());
        }
        else
        {
          reader.DefaultTextStyle = new TextStyle(fDesc);
        }
      }

      VerticalTextAlignment vAlign = VerticalTextAlignment.Top;
      if (TextAlign == ContentAlignment.MiddleCenter || TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.MiddleRight)
      {
        vAlign = VerticalTextAlignment.Center;
      }
      if (TextAlign == ContentAlignment.BottomRight ||
        TextAlign == ContentAlignment.BottomCenter ||
        TextAlign == ContentAlignment.BottomLeft)
      {
        vAlign = VerticalTextAlignment.Bottom;
      }
      fText.VerticalTextAlignment = vAlign;
      // Alignment and default styles must be set on the reader and fText before AppendText parses
      // the markup, because they act as defaults for the parsed paragraphs.
      reader.AppendText(fText, text);
      return fText;
    }

    #endregion

    #region GetTextRect()

    /// <summary>
    /// For angles that are multiples of 180 the given rectangle is returned as is. Otherwise a new
    /// rectangle is built from its location and its width and height.
    /// </summary>
    private VectorRectangle GetTextRect(VectorRectangle textRect)
    {
      if (Angle % 180 == 0)
      {
        return textRect;
      }
      return new VectorRectangle(textRect.Location, new Vector(textRect.Width, textRect.Height));
    }

    #endregion

    #region PaintText()

    protected override void PaintText(Graphics g, Brush textBrush, VectorRectangle textRect)
    {
      Style style = GetStyle();
      // The layout is rebuilt when it was cleared or when GetStyle returns a different style
      // object than the last paint used.
      if (fText == null || !System.Object.ReferenceEquals(style, lastRenderStyle))
      {
        fText = GetFormattedText();
        lastRenderStyle = style;
      }
      // Clipping to the text rectangle is bracketed by Save and Restore, so the clip does not leak
      // into later painting on the same Graphics.
      GraphicsState gs = g.Save();
      g.Clip = new Region((RectangleF)textRect);

      GDIPlusFormattedTextBuilder drawBuilder = new GDIPlusFormattedTextBuilder(g);
      drawBuilder.RightToLeft = RightToLeft;

      VectorRectangle drawRect = GetTextRect(textRect);
      fText.Build(drawBuilder, drawRect);
      g.Restore(gs);
    }

    #endregion

    #region GetHTMLText()

    /// <summary>
    /// Escapes the plain HTML form of the layout for display. "&amp;" is replaced first so that
    /// entities added later are not escaped twice. Spaces and tabs become &amp;nbsp;, "\r" is
    /// dropped and "\n" becomes &lt;br/&gt;, so "a b\r\nc" becomes "a&amp;nbsp;b&lt;br/&gt;c".
    /// </summary>
    private string GetHTMLText(string text)
    {
      FormattedText formattedText;
      formattedText = GetFormattedText(text);
      StringBuilder textBuilder = new StringBuilder(formattedText.GetHtmlText());
      textBuilder.Replace("&", "&amp;");
      textBuilder.Replace(" ", "&nbsp;");
      textBuilder.Replace("\t", "&nbsp;");
      textBuilder.Replace("<", "&lt;");
      textBuilder.Replace("\r", "");
      textBuilder.Replace("\n", "<br/>");
      return textBuilder.ToString();
    }

    #endregion

    #region CalculateTextHeight()

    /// <summary>
    /// Measures productionText rather than Text, so it gives the substituted height only after
    /// PrepareProductionText has run. The wrap width is the bounds width minus the left and right
    /// margins.
    /// </summary>
    protected override float CalculateTextHeight(Graphics g)
    {
      FormattedText fText = GetFormattedText(productionText);

      GDIPlusFormattedTextBuilder builder = new GDIPlusFormattedTextBuilder(g);
      return (float)fText.GetFormattedTextHeight(builder, Bounds.Width - Margins.Left - Margins.Right);
    }

    #endregion

    #region MatchEvaluator

    [ExcludeDocumentation]
    public string FieldMatchEvaluator(Match match)
    {
      try
      {
        string fieldName = match.Groups[1].Value;
        return Engine.DataNavigationManager.GetFieldValue(fieldName).ToString();
      }
      catch (Exception ex)
      {
        return "<font color=\"Red\">" + ex.Message + "</font>";
      }
    }

    [ExcludeDocumentation]
    public string ExpressionMatchEvaluator(Match match)
    {
      try
      {
        string expName = match.Groups[1].Value;
        foreach (ExpValue val in Values)
        {
          if (val.Expression == expName)
          {
            if (val.Value != null)
            {
              if (TextFormat != null)
              {
                return TextFormat.FormatValue(val.Value);
              }
              else
              {
                return val.Value.ToString();
              }
            }
            else
            {
                return String.Empty;
            }
          }
        }
        // Reached when no entry matches the marker, for example when Values was not rebuilt from
        // the current Text.
        return null;
      }
      catch (Exception ex)
      {
        return "<font color=\"Red\">" + ex.Message + "</font>";
      }
    }

    #endregion

    #region regex

    private static Regex fieldRegex;

    private static Regex expRegex;

    /// <summary>
    /// Non-greedy capture, so "{!a} and {!b}" yields two matches "a" and "b" instead of one match
    /// spanning both. The regex is created on first use and shared by all instances.
    /// </summary>
    private static Regex FieldRegex
    {
      get
      {
        if (fieldRegex == null)
        {
          fieldRegex = new Regex("\\{!(.*?)\\}");
        }
        return fieldRegex;
      }
    }

    /// <summary>
    /// Same non-greedy form for expression markers: "{=x+1}" captures "x+1".
    /// </summary>
    private static Regex ExpRegex
    {
      get
      {
        if (expRegex == null)
        {
          expRegex = new Regex("\\{=(.*?)\\}");
        }
        return expRegex;
      }
    }

    #endregion

    /// <summary>
    /// Fields are replaced first and expressions second. The expression pass therefore runs over
    /// the output of the field pass. Null or empty Text leaves productionText empty.
    /// </summary>
    private void PrepareProductionText()
    {
      // evaluator for fields
      MatchEvaluator fieldEvaluator = new MatchEvaluator(FieldMatchEvaluator);

      productionText = string.Empty;

      if (Text != null && Text != string.Empty)
      {
        productionText = FieldRegex.Replace(Text, fieldEvaluator);

        // CalculateValues is raised only when GetScripts found expressions, and it is raised
        // before the replacement so that the generated handler has filled every Value first.
        if (Values.Length > 0)
        {
          RaiseCalculateValues();

          productionText = ExpRegex.Replace(productionText, new MatchEvaluator(ExpressionMatchEvaluator));
        }
      }
    }

    /// <summary>
    /// Copies CanBreak and the substituted productionText into the production copy. The copy is
    /// expected to be an AdvancedText, as CreateBlankControl returns.
    /// </summary>
    protected override void PopulateProperties(ReportControl production)
    {
      base.PopulateProperties(production);
      AdvancedText textProduction = production as AdvancedText;
      textProduction.CanBreak = CanBreak;
      textProduction.Text = productionText;
      // When the license check reports false, a static counter shared by all instances advances by
      // 1, 2 or 3 (from Ticks % 3). The "(TRIAL)" prefix is added whenever the counter lands on a
      // multiple of 400, for example 398 + 2 = 400.
      if (!ReportLicenseProvider.RssRegistered)
      {
        trialCount += (int)(DateTime.Now.Ticks % 3) + 1;
        if (trialCount % 400 == 0)
        {
          textProduction.Text = "(TRIAL)" + textProduction.Text;
        }
      }
    }

    public override void Render()
    {
      // A new blank control receives the prepared properties and position and is added to the
      // engine's production page. The design-time instance itself is not placed on the page.
      ReportControl production = CreateBlankControl();

      PopulateProperties(production);
      RenderLocation(production);

      Engine.ProductionPage.Controls.Add(production);
    }

    /// <summary>
    /// The order matters: generate handlers run first, then substitution builds productionText, and
    /// the render height is computed from that text.
    /// </summary>
    public override void Prepare()
    {
      RaiseGenerate();
      PrepareProductionText();
      CalculateRenderHeight();
    }

    #region CalculateValues

    public event EventHandler CalculateValues;

    /// <summary>
    /// Handler exceptions are passed to Engine.Handle as a user-script failure for
    /// "CalculateValues" instead of escaping from here.
    /// </summary>
    protected virtual void OnCalculateValues(EventArgs e)
    {
      if (CalculateValues != null)
      {
        try
        {
          CalculateValues(this, e);
        }
        catch (Exception exc)
        {
          Engine.Handle(ReportingExceptionBuilder.UserScriptFailed("CalculateValues", this, exc));
        }
      }
    }

    protected void RaiseCalculateValues()
    {
      OnCalculateValues(EventArgs.Empty);
    }

    #endregion

    #region GetScripts

    /// <summary>
    /// For each "{=expr}" match i, this emits the statement this.&lt;Name&gt;.Values[i].Value =
    /// expr, with the captured text inserted verbatim as code. For example, "Sum {=a+b} of {=c}"
    /// yields Values[0].Value = a+b and Values[1].Value = c.
    /// </summary>
    public override void GetScripts(ScriptInfoCollection scripts)
    {
      base.GetScripts(scripts);

      MatchCollection expList = ExpRegex.Matches(Text);

      // Reallocated on every call, so the array length always equals the current marker count, and
      // earlier Values are discarded.
      values = new ExpValue[expList.Count];

      if (expList.Count != 0)
      {
        ScriptInfo script = new ScriptInfo();
        script.Control = this;
        script.EventArgType = typeof(EventArgs);
        script.EventDelegateType = typeof(EventHandler);
        // Must match the event raised by RaiseCalculateValues so that the generated assignments
        // run during Prepare.
        script.EventName = "CalculateValues";

        CodeStatementCollection statements = new CodeStatementCollection();

        int i = 0;
        foreach (Match m in expList)
        {
          CodeAssignStatement cas = new CodeAssignStatement();
          cas.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma("Text");
          CodeExpression left = new CodeIndexerExpression(new CodePropertyReferenceExpression(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), this.Name), "Values"),
            new CodePrimitiveExpression(i));
          cas.Left = new CodePropertyReferenceExpression(left, "Value");
          cas.Right = new CodeSnippetExpression(m.Groups[1].Value);
          statements.Add(cas);
          // ExpValue is a struct, but indexing an array element modifies it in place. This records
          // the expression text that ExpressionMatchEvaluator later matches against.
          Values[i].Expression = m.Groups[1].Value;
          i++;
        }
        script.Statements = statements;

        scripts.Add(script);
      }
    }

    #endregion

    protected override void OnFontChanged()
    {
      base.OnFontChanged();
      // Clearing the cache here and in the other change hooks makes the next PaintText rebuild the
      // layout with the new defaults.
      fText = null;
    }

    protected override void OnTextAlignmentChanged()
    {
      base.OnTextAlignmentChanged();
      fText = null;
    }

    protected override void OnTextFillChanged()
    {
      base.OnTextFillChanged();
      fText = null;
    }

    protected override void OnStyleNameChanged()
    {
      base.OnStyleNameChanged();
      fText = null;
    }

    protected override void OnSizeChanged()
    {
      base.OnSizeChanged();
      fText = null;
    }

    #region FindText()

    /// <summary>
    /// Searches the plain text of the cached layout, or an empty string when there is none.
    /// Case-insensitive search uppercases both sides. An empty pattern always matches, because
    /// IndexOf("") is 0.
    /// </summary>
    public override bool FindText(string pattern, FindTextOptions options)
    {
      string text = string.Empty;
      if (fText != null)
      {
        text = fText.ToString();
      }
      string pt = pattern;

      if (!options.MatchCase)
      {
        text = text.ToUpper();
        pt = pt.ToUpper();
      }
      return text.IndexOf(pt) != -1;
    }

    #endregion

    #region CreateBlankControl()

    protected override ReportControl CreateBlankControl()
    {
      return new AdvancedText();
    }

    #endregion

    #region RunPropertyDesigner()

    public override void RunPropertyDesigner(IReportDesignerService service)
    {
      // The change is recorded as a command holding the new and old values before Text is
      // assigned. With a null service the text is only assigned.
      using (FormattedTextEditorForm editor = new FormattedTextEditorForm(service))
      {
        editor.FormattedText = Text;
        if (editor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          if (service != null) service.AddCommand(new ChangePropertyCommand(this, "Text", editor.FormattedText, this.Text));
          Text = editor.FormattedText;
        }
      }
    }

    #endregion

    #region IBreakable Members

    /// <summary>
    /// Returns null when the control already fits. Otherwise this control keeps the lines that fit
    /// maxHeight and the returned copy holds the rest. For example, with a height of 300, a limit
    /// of 200 and a first slice ending at 180, this control becomes 180 high and the copy 120.
    /// </summary>
    ReportControl IBreakable.Break(double maxHeight, RenderEngine engine)
    {
      AdvancedText result = null;
      if (Size.Height <= maxHeight)
      {
        return result;
      }
      // The given engine is swapped into the document for the slicing and restored in finally,
      // even if slicing throws.
      RenderEngine oldEngine = Document.Engine;
      Document.Engine = engine;
      try
      {
        result = (AdvancedText)CreateBlankControl();
        PopulateProperties(result);

        // Carries the line number where the first slice ended into the second GetSliceText call.
        int maxLine = 0;

        string text = Text;

        double commonHeight = Size.Height;

        double curHeight = 0;

        VectorRectangle textRect = new VectorRectangle(Vector.Empty,
          new Vector(ContentRectangle.Size.Width, ContentRectangle.Size.Height));

        // The first part keeps its top value and passes zero in the position that the continuation
        // below fills from its Bottom margin. The continuation passes zero for its top.
        Margins = new Margins(Margins.Top, 0, Margins.Left, Margins.Right);
        Text = GetSliceText(maxHeight, text, textRect, false, ref maxLine, out curHeight, engine);
        Size = new Vector(Size.Width, curHeight);

        result.Margins = new Margins(0, result.Margins.Bottom, result.Margins.Left, result.Margins.Right);
        // Slicing starts from the saved original text at maxLine, with no height limit and with
        // toEnd set, so every remaining line is written.
        result.Text = GetSliceText(double.MaxValue, text, textRect, true, ref maxLine, out curHeight, engine);
        result.Size = new Vector(Size.Width, commonHeight - Size.Height);
        // Y is the first part's new height minus maxHeight.
        result.Location = new Vector(Location.X, Size.Height - maxHeight);
        // When the first part kept any height, the continuation is switched to the top-aligned
        // variant of its alignment, so its text starts at the top.
        if (Size.Height > 0)
        {
          result.TextAlign = GetTopTextAlign(this.TextAlign);
        }
      }
      finally
      {
        Document.Engine = oldEngine;
      }
      return result;
    }

    #endregion

    #region GetTopTextAlign()

    /// <summary>
    /// Maps the middle and bottom rows to the top row in the same column. Top values pass through
    /// unchanged.
    /// </summary>
    private static ContentAlignment GetTopTextAlign(ContentAlignment textAlign)
    {
      ContentAlignment res = textAlign;
      switch (textAlign)
      {
        case ContentAlignment.BottomLeft:
        case ContentAlignment.MiddleLeft:
          res = ContentAlignment.TopLeft;
          break;

        case ContentAlignment.BottomCenter:
        case ContentAlignment.MiddleCenter:
          res = ContentAlignment.TopCenter;
          break;

        case ContentAlignment.BottomRight:
        case ContentAlignment.MiddleRight:
          res = ContentAlignment.TopRight;
          break;
      }
      return res;
    }

    #endregion

    #region GetBottomTextAlign()

    /// <summary>
    /// Maps the top and middle rows to the bottom row in the same column. Bottom values pass
    /// through unchanged.
    /// </summary>
    private static ContentAlignment GetBottomTextAlign(ContentAlignment textAlign)
    {
      ContentAlignment res = textAlign;
      switch (textAlign)
      {
        case ContentAlignment.TopLeft:
        case ContentAlignment.MiddleLeft:
          res = ContentAlignment.BottomLeft;
          break;

        case ContentAlignment.TopCenter:
        case ContentAlignment.MiddleCenter:
          res = ContentAlignment.BottomCenter;
          break;

        case ContentAlignment.TopRight:
        case ContentAlignment.MiddleRight:
          res = ContentAlignment.BottomRight;
          break;
      }
      return res;
    }

    #endregion

    #region GetSliceText()

    /// <summary>
    /// An IFormattedTextBuilder that turns layout callbacks back into markup for a range of lines.
    /// NewLine decides whether each line is inside the slice and sets isWrite, which gates all text
    /// output until the next line. The &lt;p&gt; tags are written lazily, and break attributes are
    /// inserted in EndBuild.
    /// </summary>
    private class SliceFormattedTextBuilder : IFormattedTextBuilder
    {
      private StringBuilder strBuilder;
      private int startLine;
      private int curLine;
      /// <summary>
      /// Bottom of the last line written (Y + Descent).
      /// </summary>
      private double commonHeight;
      private double endHeight;
      private GDIPlusFormattedTextBuilder builder;
      private bool toEnd;
      private double height;
      private ParagraphBreakType breakType;
      /// <summary>
      /// Smallest line top (Y - Ascent) seen. StartBuild sets it to MaxValue, so the first line's
      /// top sets it.
      /// </summary>
      private double topIndent;

      public int CurrentLine
      {
        get
        {
          return curLine;
        }
      }

      public double CommonHeight
      {
        get
        {
          return commonHeight;
        }
      }

      public double Height
      {
        get
        {
          return height;
        }
      }

      private ParagraphBreakType BreakType
      {
        get
        {
          return breakType;
        }
      }

      public double TopIndent
      {
        get
        {
          return topIndent;
        }
      }

      public SliceFormattedTextBuilder(StringBuilder strBuilder, int startLine, double endHeight, Graphics g, bool toEnd)
      {
        this.strBuilder = strBuilder;
        this.startLine = startLine;
        this.endHeight = endHeight;
        builder = new GDIPlusFormattedTextBuilder(g);
        this.toEnd = toEnd;
        this.breakType = this.toEnd ? ParagraphBreakType.Top : startLine > 0 ? ParagraphBreakType.All : ParagraphBreakType.Bottom;
      }

      private FontStyleMode italic;
      private FontStyleMode bold;
      private FontStyleMode underline;
      private string familyName = string.Empty;
      private double fontSize;
      /// <summary>
      /// With these starting values the first text run always writes a font tag with face and size.
      /// Color is included unless the text is exactly Wheat.
      /// </summary>
      private Color textColor = Color.Wheat;

      #region OutText()

      public void OutText(string text, TextStyle style, TextMetric metric, double shift)
      {
        using (StringFormat format = new StringFormat())
        {
          OutText(text, style, metric, shift, format);
        }
      }

      public void OutText(string text, TextStyle style, TextMetric metric, double shift, StringFormat format)
      {
        // Text belonging to a line outside the slice is dropped.
        if (!isWrite)
        {
          return;
        }
        if (!isFirst)
        {
          isFirst = true;
          NewParagraph(paragraphStyle);
        }

        // A font tag is written only for the attributes that differ from the last written face,
        // size and color, so consecutive runs in the same font add no markup.
        if (style.Font.FamilyName != familyName || style.Font.Size != fontSize
          || style.TextColor.ToArgb() != textColor.ToArgb())
        {
          strBuilder.Append("<font");
          if (style.Font.FamilyName != familyName)
          {
            strBuilder.Append(" face=\"" + style.Font.FamilyName + "\"");
            familyName = style.Font.FamilyName;
          }
          if (style.Font.Size != fontSize)
          {
            strBuilder.Append(" size=\"" + style.Font.Size + "\"");
            fontSize = style.Font.Size;
          }
          if (style.TextColor.ToArgb() != textColor.ToArgb())
          {
            strBuilder.Append(" color=\"" + ColorTranslator.ToHtml(style.TextColor) + "\"");
            textColor = style.TextColor;
          }
          strBuilder.Append(">");
        }
        WriteStyle(style.Font.Italic, "i", ref italic);
        WriteStyle(style.Font.Bold, "b", ref bold);
        WriteStyle(style.Underline, "u", ref underline);

        if (text != string.Empty)
        {
          // "&" is escaped first so that the &nbsp; and &lt; entities added after it stay intact.
          // "\n" becomes <br> before stray "\r" characters are removed.
          string t = text.Replace("&", "&amp;")
            .Replace(" ", "&nbsp;")
            .Replace("\t", "&nbsp;")
            .Replace("<", "&lt;")
            .Replace("\n", "<br>")
            .Replace("\r", "");

          strBuilder.Append(t);
          isText = true;
        }
      }

      /// <summary>
      /// Writes an open tag when the mode becomes On. It writes a close tag when the mode becomes
      /// Off, or becomes Inherited after On. For example, bold going from On to Inherited writes
      /// "&lt;/b&gt;". The last written mode is tracked in resMode.
      /// </summary>
      private void WriteStyle(FontStyleMode mode, string tag, ref FontStyleMode resMode)
      {
        if (mode != resMode)
        {
          strBuilder.Append("<");
          if (mode == FontStyleMode.Off || (mode == FontStyleMode.Inherited && resMode == FontStyleMode.On))
          {
            strBuilder.Append("/");
          }
          strBuilder.Append(tag + ">");
          resMode = mode;
        }
      }

      #endregion

      #region OutLine()

      /// <summary>
      /// Lines are not written as markup; underline reaches the output through the &lt;u&gt; tags
      /// written in OutText.
      /// </summary>
      public void OutLine(Color color, double width, double startX, double endX, double y)
      {
      }

      #endregion

      #region NewParagraph()

      /// <summary>
      /// Only stores the style and resets the line count. The &lt;p&gt; tag itself is written later
      /// by NewLine or by OutText.
      /// </summary>
      public void NewParagraph(ParagraphStyle style)
      {
        paragraphStyle = style;
        lineCountInParagraph = 0;
      }

      public void WriteNewParagraph(ParagraphStyle style)
      {
        // Writes the tag only for lines inside the slice and before the end.
        if (curLine >= startLine && isWrite && !isEnd)
        {
          openParagraphCount++;

          strBuilder.Append("<p");
          switch (style.Alignment)
          {
            case ParagraphAlignment.Right:
              strBuilder.Append(" align=\"right\"");
              break;
            case ParagraphAlignment.Center:
              strBuilder.Append(" align=\"center\"");
              break;
            case ParagraphAlignment.Justify:
              strBuilder.Append(" align=\"justify\"");
              break;
          }
          // The recorded positions sit just before the closing ">" of a <p> tag, so EndBuild can
          // insert a break attribute there. If the first written paragraph had no lines laid out
          // before it, it starts inside this slice, so Top is cleared.
          if (firstParagraphBreakStylePosition < 0)
          {
            firstParagraphBreakStylePosition = strBuilder.Length;
            if (lineCountInParagraph == 0)
            {
              breakType = breakType & ~ParagraphBreakType.Top;
            }
          }
          lastParagraphBreakStylePosition = strBuilder.Length;
          strBuilder.Append(">");

          isParagraphExist = true;
        }

        isText = false;
        isFirst = true;
      }

      private GarteTo.Framework.Text.ParagraphStyle paragraphStyle = new ParagraphStyle(ParagraphAlignment.Left);
      private int firstParagraphBreakStylePosition = -1;
      private int lastParagraphBreakStylePosition = -1;
      private bool isText;
      private bool isWrite;
      private bool isParagraphExist;
      private bool isParagraphStarted;
      private bool isFirst;
      private int openParagraphCount;
      private bool isEnd;
      private int lineCountInParagraph;

      #endregion

      #region NewLine()

      public void NewLine(Vector startPoint, TextMetric lineMetric)
      {
        // Line numbers start at 1 because curLine is incremented before use.
        topIndent = Math.Min(topIndent, startPoint.Y - lineMetric.Ascent);
        isWrite = false;
        curLine++;
        if (curLine >= startLine)
        {
          if (startPoint.Y + lineMetric.Descent < endHeight && !isEnd || toEnd)
          {
            commonHeight = (float)(startPoint.Y + lineMetric.Descent);
            isWrite = true;
          }
          else
          {
            isEnd = true;
            curLine--;
          }
          if (!isParagraphExist)
          {
            WriteNewParagraph(paragraphStyle);
          }
        }
        if (isWrite)
        {
          // <br/> is added only for hard breaks after the paragraph's first line. Soft-wrapped
          // lines get none, since they wrap again on layout.
          if (isParagraphStarted && lineMetric.IsBreak)
          {
            strBuilder.Append("<br/>");
          }
          isParagraphStarted = true;
          height = startPoint.Y + lineMetric.Descent;
        }
        lineCountInParagraph++;
      }

      #endregion

      /// <summary>
      /// Measures through the GDI+ builder, so slicing uses the same metrics as real drawing.
      /// </summary>
      public TextMetric GetTextMetric(string text, TextStyle style)
      {
        return builder.GetTextMetric(text, style);
      }

      public void StartParagraph()
      {
        isParagraphExist = false;
        isParagraphStarted = false;
      }

      public void EndParagraph()
      {
        // A paragraph that was opened with no lines written gets only a <br/> and no closing tag.
        // A paragraph with no text gets a <br/> before </p> so that the empty paragraph keeps its
        // height.
        if (isWrite && openParagraphCount > 0)
        {
          openParagraphCount--;
          if (!isParagraphExist)
          {
            strBuilder.Append("<br/>");
            return;
          }

          if (!isText)
          {
            strBuilder.Append("<br/>");
          }
          strBuilder.Append("</p>");
        }
      }

      #region StartBuild()

      public void StartBuild()
      {
        topIndent = double.MaxValue;
      }

      #endregion

      #region EndBuild()

      public void EndBuild()
      {
        if (strBuilder.Length > 0)
        {
          // A paragraph still open at the end is closed here. When none is open, no paragraph runs
          // past the slice, so Bottom is cleared.
          if (openParagraphCount > 0)
          {
            strBuilder.Append("</p>");
          }
          else
          {
            breakType = breakType & ~ParagraphBreakType.Bottom;
          }
          // When only one paragraph tag was written and the flags hold every bit of All, that tag
          // gets a single All attribute. Otherwise the last tag gets Bottom before the first gets
          // Top. Inserting at the later offset first keeps the earlier offset valid.
          if (firstParagraphBreakStylePosition > 0
            && (BreakType & ParagraphBreakType.All) == ParagraphBreakType.All
            && firstParagraphBreakStylePosition == lastParagraphBreakStylePosition)
          {
            strBuilder.Insert(firstParagraphBreakStylePosition,
              string.Format(" break = \"{0}\"", ParagraphBreakType.All));
          }
          else
          {
            if (lastParagraphBreakStylePosition > 0 && (BreakType & ParagraphBreakType.Bottom) == ParagraphBreakType.Bottom)
            {
              strBuilder.Insert(lastParagraphBreakStylePosition,
                string.Format(" break = \"{0}\"", ParagraphBreakType.Bottom));
            }
            if (firstParagraphBreakStylePosition > 0 && (BreakType & ParagraphBreakType.Top) == ParagraphBreakType.Top)
            {
              strBuilder.Insert(firstParagraphBreakStylePosition,
                string.Format(" break = \"{0}\"", ParagraphBreakType.Top));
            }
          }
        }
      }

      #endregion
    }

    /// <summary>
    /// Lays out the text and collects the markup for the lines that fit. Lines must end above
    /// maxHeight minus the top and bottom margins; for example, a limit of 200 with margins of 10
    /// and 10 leaves 180. startLine is advanced to the line after the last one written, ready for
    /// the next slice.
    /// </summary>
    private string GetSliceText(double maxHeight, string text, VectorRectangle textRect, bool toEnd, ref int startLine, out double height, RenderEngine engine)
    {
      FormattedText fText = GetFormattedText(text);

      StringBuilder textBuilder = new StringBuilder();

      double verindent = Margins.Top + Margins.Bottom;

      SliceFormattedTextBuilder sliceBuilder = new SliceFormattedTextBuilder(textBuilder, startLine, maxHeight - verindent,
        engine.GetGraphics(), toEnd);

      GDIPlusFormattedTextBuilder drawBuilder = new GDIPlusFormattedTextBuilder(engine.GetGraphics());

      fText.Build(drawBuilder, textRect);
      fText.Build(sliceBuilder, textRect);
      startLine = sliceBuilder.CurrentLine + 1;

      height = sliceBuilder.Height + verindent;
      // When nothing was written, the height falls back to the first line's top if that is within
      // maxHeight, and to maxHeight otherwise, which includes the case of no lines at all, when
      // TopIndent stays at MaxValue.
      if (height == 0)
      {
        if (sliceBuilder.TopIndent <= maxHeight)
        {
          height = sliceBuilder.TopIndent;
        }
        else
        {
          height = maxHeight;
        }
      }

      return textBuilder.ToString();
    }

    #endregion

    [ExcludeDocumentation]
    public struct ExpValue
    {
      public string Expression;

      public object Value;
    }

    /// <summary>
    /// Static, so the count runs across all instances in the process.
    /// </summary>
    static int trialCount = 0;
  }

  #endregion

}
