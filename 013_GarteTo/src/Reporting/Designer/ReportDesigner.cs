using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Licensing;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.View;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.Designer.Actions;
using ActionCollection = GarteTo.Reporting.Windows.Forms.ActionCollection;
using HRuler = GarteTo.Reporting.Windows.Forms.HRuler;
using VRuler = GarteTo.Reporting.Windows.Forms.VRuler;
using RulerBase = GarteTo.Reporting.Windows.Forms.RulerBase;
using Action = GarteTo.Reporting.Windows.Forms.Action;
using IContainerControl = GarteTo.Reporting.DOM.IContainerControl;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// Arguments of ReportDesigner.RequestCodeSnippets: the host hands in the code snippets of the
	/// script language (a stream of the snippet file), or leaves Stream null.
	/// </summary>
	public class RequestCodeSnippetsEventArgs : EventArgs
	{
		private ScriptLanguage language;

		public RequestCodeSnippetsEventArgs(ScriptLanguage language)
		{
			this.language = language;
		}

		public ScriptLanguage Language
		{
			get { return language; }
		}

		public Stream Stream { get; set; }
	}

	/// <summary>
	/// The design surface of the report designer: it shows the current page of the document,
	/// passes the mouse to the current mouse mode (select, insert, pan, zoom), keeps the
	/// selection and the undo stack, and tells its tools (forms, property grid, trees, error list)
	/// what changed.
	/// </summary>
	[LicenseProvider(typeof(ReportLicenseProvider)), LicenseOption("RSS.Win")]
	public class ReportDesigner : UserControl, IReportDesignerService
	{
		/// <summary>
		/// Its constructor skips the licence check. DoValidateLicense runs the check on demand.
		/// </summary>
		internal class UnlicensedReportDesigner : ReportDesigner
		{
			public UnlicensedReportDesigner() : base(typeof(UnlicensedReportDesigner))
			{
			}

			internal void DoValidateLicense()
			{
				ValidateLicense();
			}
		}

		public delegate object GetNewValueMethod(object oldValue, object newValue);
		public delegate object GetOldValueMethod(object oldValue);

		/// <summary>
		/// A property value shared by the selection: Value is the common value (or the default when
		/// the selected objects differ), IsEmpty tells that no selected object has the property.
		/// </summary>
		public struct MergablePropertyValue
		{
			private object value;
			private bool isEmpty;
			private bool isSingle;

			public MergablePropertyValue(object value, bool isEmpty, bool isSingle)
			{
				this.value = value;
				this.isEmpty = isEmpty;
				this.isSingle = isSingle;
			}

			/// <summary>
			/// True when exactly one selected object has the property.
			/// </summary>
			public bool IsSingle
			{
				get { return isSingle; }
			}

			public object Value
			{
				get { return value; }
			}

			public bool IsEmpty
			{
				get { return isEmpty; }
			}
		}

		private static GarteToLicense license;
		private static readonly object syncLicense = new object();

		public static event EventHandler<RequestCodeSnippetsEventArgs> RequestCodeSnippets;

		private Document document;
		private DesignerViewController viewController;
		private readonly SelectionGroup selection = new SelectionGroup();
		private readonly IDesignerToolCollection tools = new IDesignerToolCollection();
		private readonly ActionCollection actions = new ActionCollection();
		private readonly ActionCollection actionByItem = new ActionCollection();
		private readonly CommandStack commandStack = new CommandStack();
		private readonly Stack<CompositeCommand> openCommands = new Stack<CompositeCommand>();
		private readonly PropertyAssignerService assigner = new PropertyAssignerService();
		private DesignerMouseMode mouseMode;
		private DesignerMouseMode prevMouseMode;
		private int pageNumber;
		private bool showRulers;
		internal ReportSlot reportSlot;
		private string fileName = string.Empty;
		private IDataSourceManager dataSourceManager;
		private IResolveSubReport subReportsResolver;
		private IResolveDataSource dataSourceResolver;
		private CompilerResults compilerResults;
		private Dictionary<string, ReportComponent> nameList = new Dictionary<string, ReportComponent>();
		private ContextMenuStrip contextMenu = new ContextMenuStrip();
		private ContextMenuStrip metricUnitMenu = new ContextMenuStrip();
		private string clipboard;
		private bool attaching;
		private DesignerPageTabBase designerPageTab;
		private const int RulerSize = 20;
		private readonly HRuler hRuler = new HRuler();
		private readonly VRuler vRuler = new VRuler();
		private Brush backgroundBrush;
		internal HotKeyManager hotKeyManager;

		public ReportDesigner()
		{
			Initialize();
			ValidateLicense();
		}

		private ReportDesigner(Type type)
		{
			Initialize();
		}

		private void Initialize()
		{
			hotKeyManager = new HotKeyManager(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
			hRuler.Visible = vRuler.Visible = false;
			Controls.Add(hRuler);
			Controls.Add(vRuler);
			BackColor = SystemColors.AppWorkspace;
			selection.Changed += delegate { if (document != null && !attaching) UpdateView(new DesignerToolArgs() { SelectionChange = true, UpdateView = true }); };
			MouseMode = new SelectMouseMode();
			InitActions();
			foreach (Unit unit in new Unit[] { Unit.Centimeter, Unit.Millimeter, Unit.Inch, Unit.Pixel, Unit.Point })
			{
				ToolStripMenuItem item = new ToolStripMenuItem(unit.Name);
				item.Tag = unit;
				item.Click += delegate(object s, EventArgs e)
				{
					if (document != null)
					{
						AddCommand(new ChangePropertyCommand(document, "MetricUnit", ((ToolStripItem)s).Tag, document.MetricUnit));
						document.MetricUnit = (Unit)((ToolStripItem)s).Tag;
						UpdateView(new DesignerToolArgs() { DocumentChanged = true, UpdateView = true });
					}
				};
				metricUnitMenu.Items.Add(item);
			}
		}

		private void ValidateLicense()
		{
			// As the viewer: a missing or refused licence leaves the designer in trial mode.
			try
			{
				lock (syncLicense)
				{
					if (license == null)
						license = (GarteToLicense)LicenseManager.Validate(typeof(ReportDesigner), this);
				}
				GarteToLicenseProvider.ValidateLicense(license, typeof(ReportDesigner));
			}
			catch (LicenseException)
			{
			}
		}

		#region Properties

		[DefaultValue(null)]
		public Document Document
		{
			get { return document; }
			set
			{
				attaching = true;
				document = value;
				selection.Clear();
				if (document != null && document.Pages.Count > 0)
					selection.Select(document.Pages[0]);
				attaching = false;
				commandStack.Clear();
				compilerResults = null;
				pageNumber = 0;
				if (viewController != null)
					viewController.NeedInvalidate -= viewController_NeedInvalidate;
				viewController = document != null ? new DesignerViewController(document) : null;
				if (viewController != null)
				{
					viewController.ClientSize = ViewClientSize;
					viewController.NeedInvalidate += viewController_NeedInvalidate;
					viewController.ShowObjectBounds = true;
				}
				UpdateView(new DesignerToolArgs() { Init = true, DocumentChanged = true, SelectionChange = true, UpdateErrorList = true, UpdateView = true });
			}
		}

		[DefaultValue(0)]
		public int PageNumber
		{
			get { return pageNumber; }
			set
			{
				pageNumber = value;
				if (viewController != null)
					viewController.PageNumber = value;
				if (document != null && pageNumber < document.Pages.Count)
					selection.Select(document.Pages[pageNumber]);
			}
		}

		[Browsable(false)]
		public Page CurrentPage
		{
			get { return document != null && pageNumber < document.Pages.Count ? document.Pages[pageNumber] : null; }
		}

		[Browsable(false)]
		public ReportControl ReportControl
		{
			get { return selection.Main; }
		}

		[Browsable(false)]
		public IReportSource ReportSource
		{
			get { return reportSlot; }
		}

		[Browsable(false)]
		public SelectionGroup Selection
		{
			get { return selection; }
		}

		[Browsable(false)]
		public IDesignerToolCollection Tools
		{
			get { return tools; }
		}

		[Browsable(false)]
		public ActionCollection Actions
		{
			get { return actions; }
		}

		/// <summary>
		/// The actions that work on the selected control (edit a text box, picture, ...).
		/// </summary>
		[Browsable(false)]
		public ActionCollection ActionByItem
		{
			get { return actionByItem; }
		}

		[Browsable(false)]
		internal DesignerViewController ViewController
		{
			get { return viewController; }
		}

		[Browsable(false)]
		public Zoom Zoom
		{
			get { return viewController != null ? viewController.Zoom : new Zoom(1); }
			set
			{
				if (viewController != null)
					viewController.Zoom = value;
			}
		}

		[Browsable(false)]
		public DesignerMouseMode MouseMode
		{
			get { return mouseMode; }
			set
			{
				mouseMode = value ?? new SelectMouseMode();
				mouseMode.Designer = this;
				Cursor = mouseMode.Cursor;
			}
		}

		[Browsable(false)]
		public DesignerMouseMode PrevMouseMode
		{
			get { return prevMouseMode; }
			set { prevMouseMode = value; }
		}

		/// <summary>
		/// Shows the horizontal ruler above and the vertical ruler beside the page; the page is
		/// drawn (and the mouse read) past them.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowRulers
		{
			get { return showRulers; }
			set
			{
				showRulers = value;
				hRuler.Visible = vRuler.Visible = value;
				OnResize(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The tab strip of the document's pages, docked under the surface: a tab click shows that
		/// page, a tab dragged to another place moves the page there (one undo step).
		/// </summary>
		[Browsable(false)]
		internal DesignerPageTabBase DesignerPageTab
		{
			get { return designerPageTab; }
			set
			{
				if (designerPageTab != null)
				{
					designerPageTab.IndexChanged -= designerPageTab_IndexChanged;
					designerPageTab.OrderChanged -= designerPageTab_OrderChanged;
					Controls.Remove(designerPageTab);
				}
				designerPageTab = value;
				if (designerPageTab != null)
				{
					designerPageTab.Dock = DockStyle.Bottom;
					Controls.Add(designerPageTab);
					designerPageTab.IndexChanged += designerPageTab_IndexChanged;
					designerPageTab.OrderChanged += designerPageTab_OrderChanged;
					UpdatePageTab();
				}
				OnResize(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Paints the surface around the page; null paints it with BackColor.
		/// </summary>
		[Browsable(false), DefaultValue(null)]
		public Brush BackgroundBrush
		{
			get { return backgroundBrush; }
			set
			{
				backgroundBrush = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The colours the rulers are drawn with (see Windows.Forms.RulerBase).
		/// </summary>
		[Browsable(false)]
		public Color RulerBackgroundColor { get; set; } = Color.FromArgb(212, 208, 200);

		[Browsable(false)]
		public Color RulerMarginBorderColor { get; set; } = Color.FromArgb(237, 232, 225);

		[Browsable(false)]
		public Color RulerMarginColor { get; set; } = Color.FromArgb(234, 230, 222);

		[Browsable(false)]
		public Color RulerPageContentBorderColor { get; set; } = Color.FromArgb(234, 230, 222);

		[Browsable(false)]
		public Color RulerTextColor { get; set; } = Color.Black;

		private void designerPageTab_IndexChanged(object sender, EventArgs e)
		{
			if (document != null && designerPageTab.Index >= 0 && designerPageTab.Index < document.Pages.Count && designerPageTab.Index != pageNumber)
			{
				PageNumber = designerPageTab.Index;
				UpdateView(new DesignerToolArgs() { SelectionChange = true, UpdateView = true });
			}
		}

		private void designerPageTab_OrderChanged(object sender, PageOrderEventArgs e)
		{
			if (document == null || e.OldIndex == e.NewIndex || e.OldIndex < 0 || e.NewIndex < 0 || e.OldIndex >= document.Pages.Count || e.NewIndex >= document.Pages.Count)
				return;
			Page page = document.Pages[e.OldIndex];
			CompositeCommand command = new CompositeCommand();
			command.Commands.Add(new DeleteCommand(page, document.Pages, e.OldIndex));
			document.Pages.RemoveAt(e.OldIndex);
			document.Pages.Insert(e.NewIndex, page);
			command.Commands.Add(new AddCommand(page, document.Pages, e.NewIndex));
			AddCommand(command);
			PageNumber = e.NewIndex;
			UpdateView(new DesignerToolArgs() { DocumentChanged = true, SelectionChange = true, UpdateView = true });
		}

		/// <summary>
		/// Shows one tab per page (its name) and selects the current page; the tabs are set again
		/// only when the names changed.
		/// </summary>
		private void UpdatePageTab()
		{
			if (designerPageTab == null)
				return;
			string[] names = new string[document != null ? document.Pages.Count : 0];
			for (int i = 0; i < names.Length; i++)
				names[i] = document.Pages[i].Name;
			string[] tabs = designerPageTab.Tabs;
			bool same = tabs != null && tabs.Length == names.Length;
			for (int i = 0; same && i < names.Length; i++)
				same = tabs[i] == names[i];
			if (!same)
				designerPageTab.Tabs = names;
			if (designerPageTab.Index != pageNumber && pageNumber < names.Length)
				designerPageTab.Index = pageNumber;
		}

		/// <summary>
		/// The client area less the page tab strip: the part the page is drawn in.
		/// </summary>
		private Size ViewClientSize
		{
			get { return new Size(Math.Max(0, ClientSize.Width - ViewOffset.X), Math.Max(0, ClientSize.Height - ViewOffset.Y - (designerPageTab != null ? designerPageTab.Height : 0))); }
		}

		/// <summary>
		/// Where the page view starts in the control: past the rulers when they are shown.
		/// </summary>
		private Point ViewOffset
		{
			get { return showRulers ? new Point(RulerSize, RulerSize) : Point.Empty; }
		}

		private MouseEventArgs ToView(MouseEventArgs e)
		{
			return new MouseEventArgs(e.Button, e.Clicks, e.X - ViewOffset.X, e.Y - ViewOffset.Y, e.Delta);
		}

		/// <summary>
		/// Puts the rulers along the view and sets their scale from the current page: the page and
		/// its margins in pixels, one step per unit of the document's measuring unit (ten for
		/// millimetres), in the ruler colours.
		/// </summary>
		private void UpdateRulers()
		{
			Page page = CurrentPage;
			if (!showRulers || viewController == null || page == null)
				return;
			Size view = ViewClientSize;
			hRuler.SetBounds(0, 0, RulerSize + view.Width, RulerSize);
			vRuler.SetBounds(0, RulerSize, RulerSize, view.Height);
			VectorRectangle bounds = viewController.ObjectBounds2Screen(page);
			double scale = page.PageSize.X != 0 ? bounds.Width / page.PageSize.X : 1;
			Unit unit = document.MetricUnit;
			double step = unit == Unit.Millimeter ? 10 : unit == Unit.Pixel ? 100 : unit == Unit.Point ? 72 : 1;
			foreach (RulerBase ruler in new RulerBase[] { hRuler, vRuler })
			{
				bool horizontal = ruler == hRuler;
				ruler.BeginUpdate();
				ruler.FreeSpace = horizontal ? RulerSize : 0;
				ruler.StartPage = horizontal ? bounds.Left : bounds.Top;
				ruler.PageLenght = horizontal ? bounds.Width : bounds.Height;
				ruler.NearMargin = (horizontal ? page.Margins.Left : page.Margins.Top) * scale;
				ruler.FarMargin = (horizontal ? page.Margins.Right : page.Margins.Bottom) * scale;
				ruler.UnitSize = Unit.Convert(1, unit, Unit.InternalUnit) * scale;
				ruler.Step = step;
				ruler.Divisions = 4;
				ruler.BackgroundColor = RulerBackgroundColor;
				ruler.MarginBorderColor = RulerMarginBorderColor;
				ruler.MarginColor = RulerMarginColor;
				ruler.PageContentBorderColor = RulerPageContentBorderColor;
				ruler.TextColor = RulerTextColor;
				ruler.EndUpdate();
				ruler.Invalidate();
			}
		}

		public double GridStep
		{
			get { return document != null ? document.GridStep : 1; }
		}

		public bool GridEnabled
		{
			get { return document != null && document.SnapToGrid; }
		}

		[DefaultValue(null)]
		public IDataSourceManager DataSourceManager
		{
			get { return dataSourceManager; }
			set { dataSourceManager = value; }
		}

		[DefaultValue(null)]
		public IResolveSubReport SubReportsResolver
		{
			get { return subReportsResolver; }
			set { subReportsResolver = value; }
		}

		[DefaultValue(null)]
		public IResolveDataSource DataSourceResolver
		{
			get { return dataSourceResolver; }
			set { dataSourceResolver = value; }
		}

		[Browsable(false)]
		public CompilerResults CompilerResults
		{
			get { return compilerResults; }
		}

		[Browsable(false)]
		public ContextMenuStrip MetricUnitMenu
		{
			get { return metricUnitMenu; }
		}

		[Browsable(false)]
		public Dictionary<string, ReportComponent> NameList
		{
			get { return nameList; }
		}

		[Browsable(false)]
		public string FileName
		{
			get { return fileName; }
		}

		[Browsable(false)]
		public bool Modified
		{
			get { return commandStack.IsModified(); }
		}

		public Unit MeasureUnit
		{
			get { return document != null ? document.MetricUnit : Unit.Centimeter; }
		}

		#endregion

		#region Documents

		/// <summary>
		/// Opens a document for editing; source is where it is saved to (a ReportSlot or a file name).
		/// </summary>
		public void AttachDocument(ReportSlot slot, Document document)
		{
			reportSlot = slot;
			fileName = string.Empty;
			Document = document ?? NewDocument();
		}

		public void AttachDocument(string fileName, Document document)
		{
			reportSlot = null;
			this.fileName = fileName ?? string.Empty;
			Document = document ?? NewDocument();
		}

		private static Document NewDocument()
		{
			Document doc = new Document();
			doc.Pages.Add(new Page());
			return doc;
		}

		/// <summary>
		/// Lets the user choose a report wizard (blank, standard, ...), runs it and opens the
		/// report it builds.
		/// </summary>
		private void NewDocumentFromWizard()
		{
			GarteTo.Reporting.Wizards.WizardBase.Register();
			using (GarteTo.Reporting.Wizards.WizardListForm list = new GarteTo.Reporting.Wizards.WizardListForm())
			{
				if (list.ShowDialog(FindForm()) != DialogResult.OK)
					return;
				GarteTo.Reporting.Wizards.WizardBase wizard = list.Wizard;
				if (wizard == null || wizard.ShowDialog(FindForm(), this) != DialogResult.OK)
					return;
				// The new report stays in the slot being edited (a layout), so Save stores it there.
				AttachDocument(reportSlot, wizard.BuildTemplate());
			}
		}

		/// <summary>
		/// Writes the document to its report slot, or to fileName (as XML).
		/// </summary>
		public void SaveDocument(string fileName)
		{
			if (document == null)
				return;
			if (!string.IsNullOrEmpty(fileName))
			{
				XSerializationManager.Write(document, fileName);
				this.fileName = fileName;
			}
			else if (reportSlot != null)
				reportSlot.SaveReport(document);
			commandStack.Save();
			UpdateView(new DesignerToolArgs() { DocumentChanged = true });
		}

		public void SaveDocument()
		{
			if (reportSlot != null || string.IsNullOrEmpty(fileName))
				SaveDocument(reportSlot != null ? null : AskFileName(true));
			else
				SaveDocument(fileName);
		}

		/// <summary>
		/// Reads a report XML file into the designer.
		/// </summary>
		public void LoadDocument(string fileName)
		{
			AttachDocument(fileName, (Document)XSerializationManager.Read(fileName));
		}

		/// <summary>
		/// Asks to save a changed document; false when the user cancels.
		/// </summary>
		public bool CheckSaveDocument()
		{
			if (document == null || !Modified)
				return true;
			switch (MessageBox.Show("Save changes to the report?", "Report Designer", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.Yes:
					SaveDocument();
					return true;
				case DialogResult.No:
					return true;
			}
			return false;
		}

		private string AskFileName(bool save)
		{
			using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
			{
				dialog.Filter = "Report files (*.xml)|*.xml|All files (*.*)|*.*";
				return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
			}
		}

		/// <summary>
		/// Compiles the report script; the errors go to CompilerResults and the error list.
		/// </summary>
		public bool CheckScript()
		{
			compilerResults = null;
			if (document != null)
			{
				try
				{
					// Compiled scripts are cached by document GUID: the copy checked gets a new one.
					Document copy = (Document)XSerializationManager.Clone(document);
					copy.DocumentGuid = Guid.NewGuid();
					ScriptGenerator generator = new ScriptGenerator(copy);
					generator.GenerateScript();
					generator.CompileScript();
				}
				catch (ScriptException e)
				{
					compilerResults = e.CompilerResults;
				}
			}
			UpdateView(new DesignerToolArgs() { UpdateErrorList = true });
			return compilerResults == null || !compilerResults.Errors.HasErrors;
		}

		/// <summary>
		/// Renders a copy of the document with the designer's data sources and shows it in the
		/// preview window.
		/// </summary>
		private void Preview()
		{
			if (document == null || !CheckScript())
				return;
			ReportGenerator generator = new ReportGenerator();
			Document copy = (Document)XSerializationManager.Clone(document);
			copy.DocumentGuid = Guid.NewGuid();
			generator.Template = copy;
			if (dataSourceManager != null)
				foreach (string name in dataSourceManager.GetKnownDataSourceNames())
					generator.DataSources.Add(name, dataSourceManager.GetDataSource(name));
			generator.Document = generator.RenderDocument((IRenderSite)null);
			using (PreviewForm form = new PreviewForm(generator))
				form.ShowDialog(FindForm());
		}

		public static Stream OnRequestCodeSnippets(ScriptLanguage language)
		{
			RequestCodeSnippetsEventArgs e = new RequestCodeSnippetsEventArgs(language);
			if (RequestCodeSnippets != null)
				RequestCodeSnippets(null, e);
			return e.Stream;
		}

		#endregion

		#region Commands

		public void AddCommand(Command command)
		{
			if (openCommands.Count > 0)
				openCommands.Peek().Commands.Add(command);
			else
				commandStack.Add(command);
			UpdateView(new DesignerToolArgs() { DocumentChanged = true });
		}

		public void AddCompositeCommand(CompositeCommand command)
		{
			if (command.Commands.Count > 0)
				AddCommand(command);
		}

		/// <summary>
		/// Records the commands (already done) as one undo step.
		/// </summary>
		public void AddCompositeCommand(List<Command> commands)
		{
			CompositeCommand command = new CompositeCommand();
			foreach (Command c in commands)
				command.Commands.Add(c);
			AddCompositeCommand(command);
		}

		/// <summary>
		/// Commands added until EndCommand make one undo step.
		/// </summary>
		public void BeginCommand()
		{
			openCommands.Push(new CompositeCommand());
		}

		public void EndCommand()
		{
			if (openCommands.Count == 0)
				return;
			CompositeCommand command = openCommands.Pop();
			if (command.Commands.Count > 0)
				AddCommand(command);
		}

		public void ClearCommandStack()
		{
			commandStack.Clear();
		}

		public bool CanUndo
		{
			get { return commandStack.CanUndo(); }
		}

		public bool CanRedo
		{
			get { return commandStack.CanRedo(); }
		}

		public void Undo()
		{
			if (!commandStack.CanUndo())
				return;
			commandStack.Undo();
			LayoutBands();
			KeepSelectionInDocument();
			UpdateView(new DesignerToolArgs() { DocumentChanged = true, SelectionChange = true, UpdateView = true });
		}

		/// <summary>
		/// A selected control that an undo or redo took out of the document leaves the selection:
		/// the current page is selected instead.
		/// </summary>
		private void KeepSelectionInDocument()
		{
			foreach (ReportControl control in new ArrayList(selection.Selection))
			{
				ReportComponent c = control;
				while (c != null && !(c is Page))
					c = c is ReportControl ? ((ReportControl)c).Parent : null;
				if (c == null || !document.Pages.Contains((Page)c))
				{
					selection.Select(CurrentPage);
					return;
				}
			}
		}

		public void Redo()
		{
			if (!commandStack.CanRedo())
				return;
			commandStack.Redo();
			LayoutBands();
			KeepSelectionInDocument();
			UpdateView(new DesignerToolArgs() { DocumentChanged = true, SelectionChange = true, UpdateView = true });
		}

		public void ObjectPropertyChanged(object component, string name, object oldValue, object newValue)
		{
			AddCommand(new ChangePropertyCommand(component, name, newValue, oldValue));
		}

		/// <summary>
		/// Told after a binding of component was edited (name is the bound property, or the path
		/// DataBindings['Property'].Expression); records the change for undo.
		/// </summary>
		public void ObjectBindingChanged(object component, string name, string oldValue, string newValue)
		{
			ReportControl control = component as ReportControl;
			if (control != null && oldValue != newValue)
			{
				System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(name, @"^DataBindings\['(.*)'\]");
				AddCommand(new BindingCommand(control, m.Success ? m.Groups[1].Value : name, newValue ?? string.Empty, oldValue ?? string.Empty));
			}
			UpdateView(new DesignerToolArgs() { DocumentChanged = true });
		}

		/// <summary>
		/// Sets the expression of a binding (a blank one removes the binding).
		/// </summary>
		private class BindingCommand : Command
		{
			private readonly ReportControl control;
			private readonly string name;
			private readonly string newValue;
			private readonly string oldValue;

			public BindingCommand(ReportControl control, string name, string newValue, string oldValue)
			{
				this.control = control;
				this.name = name;
				this.newValue = newValue;
				this.oldValue = oldValue;
			}

			public override void Undo()
			{
				Set(oldValue);
			}

			public override void Redo()
			{
				Set(newValue);
			}

			private void Set(string expression)
			{
				ReportDataBinding binding = control.DataBindings.FindBinding(name);
				if (expression.Trim().Length == 0)
				{
					if (binding != null)
						control.DataBindings.Remove(binding);
				}
				else if (binding == null)
					control.DataBindings.Add(new ReportDataBinding(name, expression));
				else
					binding.Expression = expression;
			}
		}

		#endregion

		#region Selection properties

		public void SetSelectionPropertyValue(string propertyName, Type propertyType, GetNewValueMethod getNewValueMethod, object newValue)
		{
			assigner.SetSelectionPropertyValue(propertyName, propertyType, getNewValueMethod, this, newValue);
		}

		public void SetSelectionPropertyValue(string propertyName, Type propertyType, object newValue)
		{
			SetSelectionPropertyValue(propertyName, propertyType, delegate(object o, object n) { return n; }, newValue);
		}

		public MergablePropertyValue GetSelectionMergablePropertyValue(object defaultValue, string propertyName, Type propertyType)
		{
			return GetSelectionMergablePropertyValue(defaultValue, propertyName, propertyType, delegate(object v) { return v; });
		}

		public MergablePropertyValue GetSelectionMergablePropertyValue(object defaultValue, string propertyName, Type propertyType, string subPropertyName, Type subPropertyType)
		{
			return GetSelectionMergablePropertyValue(defaultValue, propertyName, propertyType, delegate(object v)
			{
				PropertyDescriptor sub = v == null ? null : TypeDescriptor.GetProperties(v)[subPropertyName];
				return sub != null && sub.PropertyType == subPropertyType ? sub.GetValue(v) : null;
			});
		}

		public MergablePropertyValue GetSelectionMergablePropertyValue(object defaultValue, string propertyName, Type propertyType, GetOldValueMethod getOldValueMethod)
		{
			bool found = false, same = true;
			int count = 0;
			object value = null;
			foreach (object component in selection.SelectedObjects)
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(component)[propertyName];
				if (pd == null || pd.PropertyType != propertyType)
					continue;
				object v = getOldValueMethod(pd.GetValue(component));
				if (!found)
					value = v;
				else if (!object.Equals(value, v))
					same = false;
				found = true;
				count++;
			}
			if (!found)
				return new MergablePropertyValue(defaultValue, true, false);
			return new MergablePropertyValue(same ? value : defaultValue, false, count == 1);
		}

		public bool CanResetSelectionProperty(string propertyName, Type propertyType)
		{
			foreach (object component in selection.SelectedObjects)
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(component)[propertyName];
				if (pd != null && pd.PropertyType == propertyType && pd.CanResetValue(component))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Resets the property on every selected object and returns the changes as one command
		/// (the caller records it).
		/// </summary>
		public Command ResetSelectionProperty(string propertyName, Type propertyType)
		{
			CompositeCommand ccm = new CompositeCommand();
			foreach (object component in selection.SelectedObjects)
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(component)[propertyName];
				if (pd == null || pd.PropertyType != propertyType || !pd.CanResetValue(component))
					continue;
				object oldValue = pd.GetValue(component);
				pd.ResetValue(component);
				ccm.Commands.Add(new ChangePropertyCommand(component, propertyName, pd.GetValue(component), oldValue));
			}
			return ccm;
		}

		/// <summary>
		/// The bindable properties of the main selected control (those marked ReportBindable);
		/// null when it has none.
		/// </summary>
		public string[] GetSelectionPropertyBindingNames()
		{
			List<string> names = new List<string>();
			if (selection.Main != null)
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(selection.Main))
					if (pd.Attributes[typeof(ReportBindableAttribute)] != null)
						names.Add(pd.Name);
			return names.Count > 0 ? names.ToArray() : null;
		}

		public string GetSelectionMergablePropertyBinding(string bindingName)
		{
			string result = null;
			foreach (ReportControl control in selection.Selection)
			{
				ReportDataBinding binding = control.DataBindings.FindBinding(bindingName);
				string script = binding != null ? binding.Expression : string.Empty;
				if (result == null)
					result = script;
				else if (result != script)
					return string.Empty;
			}
			return result ?? string.Empty;
		}

		public void SetSelectionPropertyBinding(string bindingName, string script)
		{
			foreach (ReportControl control in selection.Selection)
				SetBinding(control, bindingName, script);
			UpdateView(new DesignerToolArgs() { DocumentChanged = true });
		}

		private void SetBinding(ReportControl control, string bindingName, string script)
		{
			ReportDataBinding binding = control.DataBindings.FindBinding(bindingName);
			string old = binding != null ? binding.Expression : string.Empty;
			if (old == (script ?? string.Empty))
				return;
			BindingCommand command = new BindingCommand(control, bindingName, script ?? string.Empty, old);
			command.Redo();
			AddCommand(command);
		}

		#endregion

		#region Controls and names

		/// <summary>
		/// Inserts a new control of controlType into the container under point (screen), or into
		/// the selected container.
		/// </summary>
		public ReportControl InsertControl(Type controlType, Point point)
		{
			if (document == null)
				return null;
			ReportControl control = (ReportControl)Activator.CreateInstance(controlType);
			IContainerControl container = null;
			for (ReportControl at = viewController.GetObjectAt(point); at != null; at = at.Parent as ReportControl)
			{
				if (at is IContainerControl && ((IContainerControl)at).IsValidChild(control) && control.IsValidParent(at))
				{
					container = (IContainerControl)at;
					break;
				}
			}
			if (container == null)
				return null;
			Vector location = viewController.ScreenToPage(new Vector(point.X, point.Y)) - SelectionGroup.PageBounds((ReportControl)container).Location;
			if (container is Page)
				location = viewController.ScreenToPage(new Vector(point.X, point.Y));
			return AddControl(control, container, location);
		}

		public ReportControl InsertControl(Type controlType)
		{
			if (document == null)
				return null;
			ReportControl control = (ReportControl)Activator.CreateInstance(controlType);
			IContainerControl container = GetSelectContainer();
			if (container == null || !container.IsValidChild(control) || !control.IsValidParent((ReportControl)container))
			{
				container = null;
				foreach (ReportControl c in CurrentPage.Controls)
					if (c is IContainerControl && ((IContainerControl)c).IsValidChild(control) && control.IsValidParent(c))
					{
						container = (IContainerControl)c;
						break;
					}
				if (container == null && CurrentPage.IsValidChild(control) && control.IsValidParent(CurrentPage))
					container = CurrentPage;
			}
			if (container == null)
				return null;
			return AddControl(control, container, new Vector(0, 0));
		}

		private ReportControl AddControl(ReportControl control, IContainerControl container, Vector location)
		{
			MakeNameList();
			AddNames(control);
			control.Location = location;
			control.InitNew();
			container.Controls.Add(control);
			AddCommand(new AddCommand(control, container.Controls, container.Controls.Count - 1));
			LayoutBands();
			selection.Select(control);
			return control;
		}

		/// <summary>
		/// The container the selection is in: the main control when it is a container, else its
		/// parent, else the current page.
		/// </summary>
		public IContainerControl GetSelectContainer()
		{
			ReportControl main = selection.Main;
			if (main is IContainerControl)
				return (IContainerControl)main;
			if (main != null && main.Parent is IContainerControl)
				return (IContainerControl)main.Parent;
			return CurrentPage;
		}

		public void MakeNameList()
		{
			nameList.Clear();
			if (document != null)
				foreach (Page page in document.Pages)
					CollectNames(page);
		}

		private void CollectNames(ReportControl control)
		{
			if (!string.IsNullOrEmpty(control.Name))
				nameList[control.Name] = control;
			if (control is IContainerControl)
				foreach (ReportControl child in ((IContainerControl)control).Controls)
					CollectNames(child);
		}

		/// <summary>
		/// Gives the control (and its children) names not used yet in the document.
		/// </summary>
		public void AddNames(ReportControl control)
		{
			if (string.IsNullOrEmpty(control.Name) || nameList.ContainsKey(control.Name))
			{
				string prefix = control.GetType().Name;
				prefix = char.ToLower(prefix[0]) + prefix.Substring(1);
				int i = 1;
				while (nameList.ContainsKey(prefix + i))
					i++;
				control.Name = prefix + i;
			}
			nameList[control.Name] = control;
			if (control is IContainerControl)
				foreach (ReportControl child in ((IContainerControl)control).Controls)
					AddNames(child);
		}

		public void RenameBadNames()
		{
			nameList.Clear();
		}

		public bool CheckName(string name)
		{
			return System.CodeDom.Compiler.CodeGenerator.IsValidLanguageIndependentIdentifier(name);
		}

		public bool CheckExistName(string name)
		{
			MakeNameList();
			return nameList.ContainsKey(name);
		}

		/// <summary>
		/// Lays the bands of the current page out again after a change.
		/// </summary>
		public void LayoutBands()
		{
			if (viewController != null)
				viewController.Invalidate();
		}

		private void DeleteSelection()
		{
			CompositeCommand ccm = new CompositeCommand();
			foreach (ReportControl control in new ArrayList(selection.Selection))
			{
				if (control is Page || !(control.Parent is IContainerControl))
					continue;
				ReportControlCollection list = ((IContainerControl)control.Parent).Controls;
				int index = list.IndexOf(control);
				list.Remove(control);
				ccm.Commands.Add(new DeleteCommand(control, list, index));
			}
			AddCompositeCommand(ccm);
			selection.Select(CurrentPage);
		}

		private void CopySelection()
		{
			List<ReportControl> controls = new List<ReportControl>();
			foreach (ReportControl control in selection.Selection)
				if (!(control is Page))
					controls.Add(control);
			if (controls.Count == 0)
				return;
			StringWriter writer = new StringWriter();
			XSerializationManager.Write(controls.ToArray(), writer);
			clipboard = writer.ToString();
		}

		public void PasteFromClipboard()
		{
			if (clipboard == null || document == null)
				return;
			List<Command> commands = new List<Command>();
			PasteFromClipboard(GetSelectContainer(), -1, commands);
			AddCompositeCommand(commands);
		}

		/// <summary>
		/// Adds the copied controls to container at index (-1: at the end) and appends the
		/// commands that undo it to commands; the pasted controls are selected.
		/// </summary>
		public void PasteFromClipboard(IContainerControl container, int index, List<Command> commands)
		{
			if (clipboard == null || document == null || container == null)
				return;
			ReportControl[] controls = (ReportControl[])XSerializationManager.Read(new StringReader(clipboard));
			List<ReportControl> pasted = new List<ReportControl>();
			MakeNameList();
			foreach (ReportControl control in controls)
			{
				if (!container.IsValidChild(control))
					continue;
				if (nameList.ContainsKey(control.Name))
					control.Name = null;
				AddNames(control);
				int position = index < 0 ? container.Controls.Count : index++;
				container.Controls.Insert(position, control);
				commands.Add(new AddCommand(control, container.Controls, position));
				pasted.Add(control);
			}
			selection.Select(pasted.ToArray());
		}

		#endregion

		#region View

		public void UpdateView()
		{
			UpdateView(new DesignerToolArgs() { UpdateView = true });
		}

		/// <summary>
		/// Tells every tool what changed and repaints the surface.
		/// </summary>
		public void UpdateView(DesignerToolArgs args)
		{
			UpdateTools(args);
			UpdateActions();
			UpdatePageTab();
			if (args.UpdateView)
				InvalidateView();
		}

		public void UpdateTools()
		{
			UpdateTools(new DesignerToolArgs() { UpdateView = true });
		}

		public void UpdateTools(DesignerToolArgs args)
		{
			foreach (IDesignerTool tool in new ArrayList(tools))
				tool.UpdateTool(args);
		}

		public void InvalidateView()
		{
			Invalidate();
		}

		public void SetStatusText(string text)
		{
			foreach (IDesignerTool tool in new ArrayList(tools))
				tool.SetStatusText(text);
		}

		public Point GetContextMenuLocation(Point location)
		{
			return location;
		}

		public void ShowContextMenu(Point location)
		{
			contextMenu.Items.Clear();
			foreach (string name in new string[] { "CutObjects", "CopyObjects", "PasteObjects", "DeleteObjects", "BringToFront", "SendToBack" })
			{
				Action action = actions[name];
				ToolStripMenuItem item = new ToolStripMenuItem(action.Text);
				action.BindControl(item);
				contextMenu.Items.Add(item);
			}
			contextMenu.Show(this, new Point(location.X + ViewOffset.X, location.Y + ViewOffset.Y));
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (backgroundBrush != null)
				e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
			else
				base.OnPaintBackground(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (viewController == null)
				return;
			UpdateRulers();
			e.Graphics.TranslateTransform(ViewOffset.X, ViewOffset.Y);
			viewController.Paint(e.Graphics);
			foreach (ReportControl control in selection.Selection)
			{
				if (control is Page)
					continue;
				RectangleF rect = viewController.ObjectBounds2Screen(control);
				using (Pen pen = new Pen(control == selection.Main ? Color.Blue : Color.DarkGray))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
				}
				foreach (PointF p in new PointF[] { rect.Location, new PointF(rect.Right, rect.Top), new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom) })
					e.Graphics.FillRectangle(Brushes.Blue, p.X - 3, p.Y - 3, 6, 6);
			}
			mouseMode.OnPaint(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (viewController != null)
				viewController.ClientSize = ViewClientSize;
			Invalidate();
		}

		private void viewController_NeedInvalidate(object sender, EventArgs e)
		{
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (viewController != null)
				mouseMode.MouseDown(new MouseModeArgs(ToView(e), ModifierKeys));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (viewController != null)
				mouseMode.MouseMove(new MouseModeArgs(ToView(e), ModifierKeys));
			Cursor = mouseMode.Cursor;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (viewController != null)
				mouseMode.MouseUp(new MouseModeArgs(ToView(e), ModifierKeys));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (viewController != null)
				viewController.MouseWheel(e.Delta > 0);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (hotKeyManager.HandleKeyDown(keyData, Focused))
				return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Runs the designer action whose shortcut is the pressed key.
		/// </summary>
		internal class HotKeyManager
		{
			private readonly ReportDesigner designer;

			internal HotKeyManager(ReportDesigner designer)
			{
				this.designer = designer;
			}

			/// <summary>
			/// With designerFocused false only the keys that are not editing keys of a text box
			/// (Del, Ctrl+C/X/V/Z/Y) are taken.
			/// </summary>
			public bool HandleKeyDown(Keys keyData, bool designerFocused)
			{
				foreach (Action action in designer.actions)
				{
					if (action.Shortcut == Shortcut.None || (Keys)action.Shortcut != keyData || !action.Enabled)
						continue;
					if (!designerFocused && (keyData == Keys.Delete || keyData == (Keys.Control | Keys.C) || keyData == (Keys.Control | Keys.X)
						|| keyData == (Keys.Control | Keys.V) || keyData == (Keys.Control | Keys.Z) || keyData == (Keys.Control | Keys.Y)))
						return false;
					action.ExecuteAction();
					return true;
				}
				return false;
			}
		}

		#endregion

		#region Actions

		private Action AddAction(string name, string text, EventHandler execute)
		{
			return AddAction(name, text, execute, Shortcut.None);
		}

		private Action AddAction(string name, string text, EventHandler execute, Shortcut shortcut)
		{
			return new Action(actions, name, text, text.Replace("&", ""), false, execute, shortcut);
		}

		private void SetMode(DesignerMouseMode mode)
		{
			MouseMode = mode;
			UpdateActions();
		}

		private void InitActions()
		{
			AddAction("SelectMode", "&Select", delegate { SetMode(new SelectMouseMode()); });
			AddAction("PanMode", "&Pan", delegate { SetMode(new PanMouseMode()); });
			AddAction("ZoomInMode", "Zoom &In", delegate { SetMode(new ZoomInMouseMode()); });
			AddAction("ZoomOutMode", "Zoom &Out", delegate { if (viewController != null) viewController.ZoomOut(); });
			AddAction("WindowZoomMode", "Zoom to &Rectangle", delegate { SetMode(new ZoomInMouseMode()); });
			AddAction("DynamicZoomMode", "&Dynamic Zoom", delegate { SetMode(new ZoomInMouseMode()); });
			AddAction("NewDocument", "&New...", delegate { if (CheckSaveDocument()) NewDocumentFromWizard(); }, Shortcut.CtrlN);
			AddAction("Open", "&Open...", delegate
			{
				if (!CheckSaveDocument())
					return;
				string name = AskFileName(false);
				if (name != null)
					LoadDocument(name);
			}, Shortcut.CtrlO);
			AddAction("Save", "&Save", delegate { SaveDocument(); }, Shortcut.CtrlS);
			AddAction("SaveAs", "Save &As...", delegate { string name = AskFileName(true); if (name != null) SaveDocument(name); });
			AddAction("DeleteObjects", "&Delete", delegate { DeleteSelection(); }, Shortcut.Del);
			AddAction("AddPage", "Add &Page", delegate
			{
				Page page = new Page();
				document.Pages.Add(page);
				AddCommand(new AddCommand(page, document.Pages, document.Pages.Count - 1));
				PageNumber = document.Pages.Count - 1;
			});
			AddAction("DeletePage", "Delete P&age", delegate
			{
				if (document.Pages.Count < 2)
					return;
				int index = pageNumber;
				Page page = document.Pages[index];
				document.Pages.Remove(page);
				AddCommand(new DeleteCommand(page, document.Pages, index));
				PageNumber = Math.Max(0, index - 1);
			});
			AddAction("DocumentProperties", "&Document Properties", delegate { selection.SelectedObject = document; });
			AddAction("PageProperties", "Pa&ge Properties", delegate { selection.Select(CurrentPage); });
			AddAction("CutObjects", "Cu&t", delegate { CopySelection(); DeleteSelection(); }, Shortcut.CtrlX);
			AddAction("CopyObjects", "&Copy", delegate { CopySelection(); }, Shortcut.CtrlC);
			AddAction("PasteObjects", "&Paste", delegate { PasteFromClipboard(); }, Shortcut.CtrlV);
			AddAction("CustomZoom", "&Zoom...", delegate { });
			AddAction("Undo", "&Undo", delegate { Undo(); }, Shortcut.CtrlZ);
			AddAction("Redo", "&Redo", delegate { Redo(); }, Shortcut.CtrlY);
			AddAction("Preview", "Pre&view", delegate { Preview(); });
			AddAction("CheckScript", "Check &Script", delegate { CheckScript(); });
			AddAction("BringToFront", "&Bring to Front", delegate { MoveSelection(int.MaxValue); });
			AddAction("MoveForward", "Move &Forward", delegate { MoveSelection(1); });
			AddAction("MoveBack", "Move Bac&k", delegate { MoveSelection(-1); });
			AddAction("SendToBack", "&Send to Back", delegate { MoveSelection(int.MinValue); });
			AddAction("PageWidth", "Page &Width", delegate { Zoom = new Zoom(ZoomMode.PageWidth); });
			AddAction("WholePage", "&Whole Page", delegate { Zoom = new Zoom(ZoomMode.WholePage); });
			AddAction("ActualSize", "&Actual Size", delegate { Zoom = new Zoom(1); });
			AddAction("ShowAlignForm", "&Align...", delegate { });
			AddAction("ShowGrid", "Show &Grid", delegate { if (document != null) { document.ShowGrid = !document.ShowGrid; UpdateView(); } });
			AddAction("SnapToGrid", "S&nap to Grid", delegate { if (document != null) { document.SnapToGrid = !document.SnapToGrid; UpdateActions(); } });
			AddAction("ShowObjectBounds", "Show &Object Bounds", delegate { if (viewController != null) viewController.ShowObjectBounds = !viewController.ShowObjectBounds; UpdateActions(); });
			AddAction("LayoutBands", "&Layout Bands", delegate { LayoutBands(); UpdateView(); });
			AddAction("SelectLanguage", "&Language...", delegate { });
			AddAction("ShowRulers", "Show &Rulers", delegate { ShowRulers = !ShowRulers; UpdateActions(); });
			AddAction("About", "&About", delegate { });
			AddAction("DataSources", "Data &Sources", delegate { });
			DialogService dialogService = new DialogService();
			actionByItem.Add(new TextBoxEditAction(this, dialogService, assigner));
			actionByItem.Add(new AdvancedTextEditAction(this, dialogService, assigner));
			actionByItem.Add(new RichTextEditAction(this, dialogService, assigner));
			actionByItem.Add(new ResetStyleToDefaultsAction(this, new ResetService()));
			actionByItem.Add(new PivotTableEditAction(this, dialogService, assigner));
			// The edit actions of the picture, bar code, chart and gauge controls (none is in the code: their menu entries stay off).
			foreach (string name in new string[] { "EditPicture", "EditBarcode", "EditChart", "EditInstrument" })
				new Action(actionByItem, name, "&Edit", "Edit", false, delegate { }).Enabled = false;
			actionByItem.Add(new ReportControlEditAction(this));
			new Action(actionByItem, "Properties", "&Properties", "Properties", false, delegate { }, Shortcut.F4);
			UpdateActions();
		}

		/// <summary>
		/// Moves the selected controls in their container's z-order by step (the extremes: to the
		/// front or back).
		/// </summary>
		private void MoveSelection(int step)
		{
			CompositeCommand ccm = new CompositeCommand();
			foreach (ReportControl control in selection.Selection)
			{
				if (!(control.Parent is IContainerControl))
					continue;
				ReportControlCollection list = ((IContainerControl)control.Parent).Controls;
				int index = list.IndexOf(control);
				int target = step == int.MaxValue ? list.Count - 1 : step == int.MinValue ? 0 : Math.Max(0, Math.Min(list.Count - 1, index + step));
				if (target == index)
					continue;
				list.Remove(control);
				ccm.Commands.Add(new DeleteCommand(control, list, index));
				list.Insert(target, control);
				ccm.Commands.Add(new AddCommand(control, list, target));
			}
			AddCompositeCommand(ccm);
			UpdateView();
		}

		private void UpdateActions()
		{
			if (actions.Count == 0)
				return;
			bool hasDocument = document != null;
			bool hasControls = false;
			foreach (ReportControl control in selection.Selection)
				if (!(control is Page))
					hasControls = true;
			foreach (Action action in actions)
				if (action.Name != "NewDocument" && action.Name != "Open" && action.Name != "About")
					action.Enabled = hasDocument;
			actions["Undo"].Enabled = commandStack.CanUndo();
			actions["Redo"].Enabled = commandStack.CanRedo();
			foreach (string name in new string[] { "DeleteObjects", "CutObjects", "CopyObjects", "BringToFront", "MoveForward", "MoveBack", "SendToBack" })
				actions[name].Enabled = hasControls;
			actions["PasteObjects"].Enabled = hasDocument && clipboard != null;
			actions["SelectMode"].Checked = mouseMode is SelectMouseMode && !(mouseMode is AddMouseMode);
			actions["PanMode"].Checked = mouseMode is PanMouseMode;
			actions["ZoomInMode"].Checked = mouseMode is ZoomInMouseMode;
			actions["ShowGrid"].Checked = hasDocument && document.ShowGrid;
			actions["SnapToGrid"].Checked = hasDocument && document.SnapToGrid;
			actions["ShowObjectBounds"].Checked = viewController != null && viewController.ShowObjectBounds;
			actions["ShowRulers"].Checked = showRulers;
			// An item action is on when every selected control is one it edits.
			foreach (Action action in actionByItem)
			{
				ReportAction itemAction = action as ReportAction;
				if (itemAction == null)
					continue;
				bool legal = hasControls;
				foreach (ReportControl control in selection.Selection)
					if (!itemAction.IsLegalControl(control))
						legal = false;
				itemAction.Enabled = itemAction.AlwaysEnabled || legal;
				itemAction.UpdateCheckState();
			}
		}

		#endregion

		#region IServiceProvider

		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType.IsInstanceOfType(this))
				return this;
			return GetService(serviceType);
		}

		#endregion
	}
}
