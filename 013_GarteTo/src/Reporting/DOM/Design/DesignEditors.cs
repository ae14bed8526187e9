using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM.Design
{
    /// <summary>
    /// Which data sources the tree shows: all of them, the one of the current band, or grouped
    /// by data source.
    /// </summary>
    public enum DataSourceTreeType
    {
        All,
        ByBand,
        ByDataSource
    }

    /// <summary>
    /// A data field dragged from the data source tree: its path, the expression that reads it and
    /// its navigator.
    /// </summary>
    public class ReportDragData
    {
        private string dataField;
        private string expression;
        private DataNavigator dataNavigator;
        private string bandSource;

        public ReportDragData(string dataField, string expression)
            : this(dataField, expression, null)
        {
        }

        public ReportDragData(string dataField, string expression, DataNavigator dataNavigator)
        {
            this.dataField = dataField;
            this.expression = expression;
            this.dataNavigator = dataNavigator;
        }

        public string DataField { get { return dataField; } }
        public string Expression { get { return expression; } }
        public DataNavigator DataNavigator { get { return dataNavigator; } }
        public string BandSource { get { return bandSource; } set { bandSource = value; } }

        public override string ToString()
        {
            return expression;
        }
    }

    /// <summary>
    /// The data source tree of an editor: built for a control, it raises DoubleClickOnTree for a
    /// double-clicked field.
    /// </summary>
    public class DataSourcesControl : UserControl
    {
        private DataSourceTreeView tree = new DataSourceTreeView();

        public event EventHandler<TreeViewEventArgs> DoubleClickOnTree;

        public DataSourcesControl()
        {
            tree.Dock = DockStyle.Fill;
            tree.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e)
            {
                if (DoubleClickOnTree != null)
                    DoubleClickOnTree(this, new TreeViewEventArgs(e.Node));
            };
            Controls.Add(tree);
        }

        public IDataSourceManager Manager
        {
            get { return tree.Manager; }
            set { tree.Manager = value; }
        }

        public Page Page { get; set; }

        public void Build(ReportControl control)
        {
            tree.CurrentControl = control != null ? control : Page;
            tree.BuildTree();
        }
    }

    /// <summary>
    /// Edits a script or expression text in a plain text window.
    /// </summary>
    public class ScriptEditorForm : Form, GarteTo.Framework.Windows.Forms.IFormBase
    {
        private System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();
        private IReportDesignerService service;

        public ScriptEditorForm(IReportDesignerService service)
        {
            this.service = service;
            Size = new Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
            textBox.Multiline = true;
            textBox.AcceptsReturn = true;
            textBox.AcceptsTab = true;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.Font = new System.Drawing.Font(FontFamily.GenericMonospace, 10f);
            textBox.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(textBox);
            Controls.Add(buttons);
            AcceptButton = null;
            CancelButton = cancel;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string ScriptText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// The script's parser (ScriptParser.CreateParser): Ctrl+Space lists the members it finds at
        /// the caret (after "name.", those of what the name stands for) that start with the word
        /// before it; the chosen one replaces that word.
        /// </summary>
        public global::QWhale.Syntax.Parser Parser { get; set; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            global::QWhale.Syntax.Parsers.NetSyntaxParser parser = Parser as global::QWhale.Syntax.Parsers.NetSyntaxParser;
            if (keyData != (Keys.Control | Keys.Space) || parser == null)
                return base.ProcessCmdKey(ref msg, keyData);
            int caret = textBox.SelectionStart, start = caret;
            while (start > 0 && (char.IsLetterOrDigit(textBox.Text[start - 1]) || textBox.Text[start - 1] == '_'))
                start--;
            parser.Strings.Text = textBox.Text;
            parser.ReparseText();
            Point position = Position;
            Point at = new Point(position.X - (caret - start), position.Y);
            int dot = start - 1, qualifier = dot;
            while (qualifier > 0 && (char.IsLetterOrDigit(textBox.Text[qualifier - 1]) || textBox.Text[qualifier - 1] == '_'))
                qualifier--;
            string filter = textBox.Text.Substring(start, caret - start);
            // After "name." the members of what the name stands for, else the members in scope.
            global::QWhale.Syntax.Parsers.IListMembers members = dot >= 0 && textBox.Text[dot] == '.' && qualifier < dot
                ? parser.ListMembers(at, textBox.Text.Substring(qualifier, dot - qualifier), filter) : parser.ListMembers(at, filter);
            ContextMenuStrip menu = new ContextMenuStrip();
            for (int i = 0; i < members.Count; i++)
            {
                string text = members.GetText(i);
                menu.Items.Add(members.GetName(i)).Click += delegate
                {
                    textBox.Select(start, caret - start);
                    textBox.SelectedText = text;
                };
            }
            if (menu.Items.Count > 0)
                menu.Show(textBox, textBox.GetPositionFromCharIndex(caret));
            return true;
        }

        /// <summary>
        /// The caret: X is the column and Y the line, both from 0.
        /// </summary>
        public Point Position
        {
            get
            {
                int line = textBox.GetLineFromCharIndex(textBox.SelectionStart);
                return new Point(textBox.SelectionStart - textBox.GetFirstCharIndexFromLine(line), line);
            }
            set
            {
                string[] lines = textBox.Lines;
                int line = Math.Max(0, Math.Min(value.Y, lines.Length - 1));
                int index = 0;
                for (int i = 0; i < line; i++)
                    index += lines[i].Length + Environment.NewLine.Length;
                if (lines.Length > 0)
                    index += Math.Max(0, Math.Min(value.X, lines[line].Length));
                textBox.SelectionStart = index;
                textBox.SelectionLength = 0;
                textBox.ScrollToCaret();
            }
        }
    }

    /// <summary>
    /// Edits a plain text in a dialog; the base of the text editors below.
    /// </summary>
    public class TextEditorForm : ScriptEditorForm
    {
        public TextEditorForm() : base(null)
        {
            Title = "Text";
        }

        public string ResultText
        {
            get { return ScriptText; }
            set { ScriptText = value; }
        }
    }

    /// <summary>
    /// The property-grid editor of script and expression properties.
    /// </summary>
    public class ScriptEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || provider == null)
                return value;
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;
            IReportDesignerService service = provider.GetService(typeof(IReportDesignerService)) as IReportDesignerService;
            using (ScriptEditorForm form = new ScriptEditorForm(service))
            {
                form.Title = context.PropertyDescriptor != null ? context.PropertyDescriptor.Name : string.Empty;
                form.ScriptText = (string)value;
                if (edSvc.ShowDialog(form) == DialogResult.OK)
                    return form.ScriptText;
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }
    }

    /// <summary>
    /// The property-grid editor of the formatted text of an AdvancedText.
    /// </summary>
    public class FormattedTextEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || provider == null)
                return value;
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;
            IReportDesignerService service = provider.GetService(typeof(IReportDesignerService)) as IReportDesignerService;
            using (FormattedTextEditorForm form = new FormattedTextEditorForm(service))
            {
                form.FormattedText = (string)value;
                if (edSvc.ShowDialog(form) == DialogResult.OK)
                    return form.FormattedText;
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }
    }

    /// <summary>
    /// The property-grid editor of the RTF text of a RichText.
    /// </summary>
    public class RichTextEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || provider == null)
                return value;
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;
            using (RichTextEditorForm form = new RichTextEditorForm())
            {
                form.RtfText = (string)value;
                if (edSvc.ShowDialog(form) == DialogResult.OK)
                    return form.RtfText;
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }
    }

    /// <summary>
    /// Offers the usual .NET type names for a parameter's type.
    /// </summary>
    public class ParameterTypeConverter : StringConverter
    {
        private static readonly string[] types = new string[] {
            "System.String", "System.Int32", "System.Int64", "System.Double", "System.Decimal",
            "System.Boolean", "System.DateTime", "System.Object" };

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(types);
        }
    }
}

namespace GarteTo.Reporting.DOM.Design
{
    /// <summary>
    /// The property-grid editor of a chart control's chart: the chart designer on a copy of the
    /// chart, with the control's data source as its data context.
    /// </summary>
    public class ChartEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ChartControl control = context != null ? context.Instance as ChartControl : null;
            if (control == null || provider == null)
                return value;
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;
            IReportDesignerService service = provider.GetService(typeof(IReportDesignerService)) as IReportDesignerService;
            using (GarteTo.Instrumentation.Windows.Forms.Design.DesignerForm form = GarteTo.Charts.Chart.CreateChartDesignerForm())
            {
                if (value != null)
                    form.Instrument = (GarteTo.Charts.Chart)GarteTo.Framework.Serialization.XSerializationManager.Clone(value);
                if (service != null)
                    form.DataContext = ChartControl.CreateDataContext(control.DataSource, service);
                if (edSvc.ShowDialog(form) == DialogResult.OK)
                    return form.Instrument;
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
