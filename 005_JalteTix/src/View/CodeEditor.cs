/*
 * Hosts a syntax-highlighting code editor window inside the SAP form framework, with a message
 * list below the text. It handles C#, VB.NET, SQL, shell and two command-list languages. The
 * static ShowCodeEditor methods create a window, load it into SAP and record it in a static table
 * keyed by name, and the close handler removes it from that table. InitComponents picks a lexer
 * from the language and parse type, and for C# and VB.NET also a completion context and a
 * compiler, before it loads the text. Parsing compiles or validates the text and reports each
 * result through AddMessage. Saving passes the whole text to subscribers of Save and clears the
 * unsaved-change flags.
 */
using QWhale.Editor.TextSource;
using JalteTix.Logic.Code;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Drawing;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace JalteTix.View
{
	internal class CodeEditor : SwissAddonFramework.UI.Components.Windows.SAPDotNetForm
	{
		/// <summary>
		/// Editors registered by name and shared by every instance. ShowCodeEditor adds entries,
		/// IsCodeEditorOpen scans the keys, and CodeEditor_FormClosing removes an entry only when
		/// it points at the closing instance.
		/// </summary>
		private static Dictionary<string, CodeEditor> openForms = new Dictionary<string, CodeEditor>();

		private const string DefaultFormTitle = "zenterel customize editor";

		private CodeEditor.Language language;

		private CodeEditor.ParseType parseType;

		/// <summary>
		/// Text loaded into the editor at the end of InitComponents.
		/// </summary>
		private string originalCode;

		/// <summary>
		/// Created only for C# and VB.NET. ParseCode uses it, so only ParseCSCode and ParseVBCode
		/// may call ParseCode.
		/// </summary>
		private ICompiler compiler;

		private CompilerResults results;

		/// <summary>
		/// Set by any text change and cleared after loading and after saving. Together with
		/// SaveButton, it decides whether closing asks to save.
		/// </summary>
		private bool dirty;

		/// <summary>
		/// Full program text around the edited part, fetched once on the first parse and reused
		/// afterwards. Later changes to the shared code are not picked up by this instance.
		/// </summary>
		private string globalSourcecode;

		/// <summary>
		/// Number of line breaks before the placeholder in globalSourcecode. ParseCode subtracts it
		/// from compiler line numbers so they match editor lines.
		/// </summary>
		private int globalAboveLines;

		private string name;

		private IContainer components;

		private TextSource textSource;

		private ToolStrip toolStrip;

		private ToolStripButton tsSave;

		private ToolStripButton tsParse;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripButton tsBUndo;

		private ToolStripButton tsRedo;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripButton tsFind;

		private SplitContainer splitContainer;

		private QWhale.Editor.SyntaxEdit synEditor;

		private ListView lstError;

		private ColumnHeader type;

		private ColumnHeader index;

		private ColumnHeader line;

		private ColumnHeader description;

		private ToolStripButton tsSnippet;

		private ImageList imageList;

		private ToolStripSeparator toolStripSeparator3;

		private ToolStripSplitButton tsPrintMenu;

		private ToolStripMenuItem tsPrintOptions;

		private ToolStripMenuItem tsPrinterSetup;

		private ToolStripMenuItem tsPrintPreview;

		/// <summary>
		/// Passed to GetPartialSourcecode to say which part of the shared code the edited text
		/// replaces. It can be changed through ExcludeCodePart before the first parse.
		/// </summary>
		private CodeManager.ExcludeCodePart excludeCodePart = CodeManager.ExcludeCodePart.METHOD;

		private const uint MOUSEEVENTF_LEFTDOWN = 2u;

		private const uint MOUSEEVENTF_LEFTUP = 4u;

		private const uint MOUSEEVENTF_RIGHTDOWN = 8u;

		private const uint MOUSEEVENTF_RIGHTUP = 16u;

		/// <summary>
		/// Signature of the Save event, which receives the editor's full text.
		/// </summary>
		public delegate void CodeEditorSaveEvent(string code);

		/// <summary>
		/// Callback that ShowCodeEditor runs on a new editor after it is loaded, before it is
		/// registered.
		/// </summary>
		public delegate void ShowCodeEditorParameterEvent(CodeEditor editor);

		public enum Language
		{
			CS = 0,
			VBNET = 1,
			SQL = 2,
			SHELL = 3,
			EASYFUNCTION = 4,
			ROWFUNCTION = 5
		}

		/// <summary>
		/// The numeric values double as image indices in imageList: 0 Critical, 1 Warning, 2
		/// Information, 3 OK.
		/// </summary>
		public enum MessageType
		{
			ERROR = 0,
			WARNING = 1,
			INFO = 2,
			OK = 3
		}

		/// <summary>
		/// Chooses how much surrounding code completion assumes: a whole file, a class body, or a
		/// method body taking a pVal parameter.
		/// </summary>
		public enum ParseType
		{
			ALL = 0,
			CLASS = 1,
			METHOD = 2
		}

		public event CodeEditor.CodeEditorSaveEvent Save;

		[DllImport("user32.dll")]
		private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, IntPtr dwExtraInfo);

		/// <summary>
		/// Matches by prefix on the stored names, either directly or after "Run_". For example,
		/// type "Rule" finds a key "Rule7" or "Run_Rule7".
		/// </summary>
		public static bool IsCodeEditorOpen(string type)
		{
			foreach (string text in CodeEditor.openForms.Keys)
			{
				if (text.StartsWith("Run_" + type) || text.StartsWith(type))
				{
					return true;
				}
			}
			return false;
		}

		public static void ShowCodeEditor(CodeEditor.Language language, CodeEditor.ParseType parseType, string name, string code)
		{
			CodeEditor.ShowCodeEditor(language, parseType, name, code, null);
		}

		/// <summary>
		/// If the name is already open, the user is asked whether to open a second window. "No"
		/// (Button2, the default) makes the existing window visible and returns. Any result other
		/// than "Yes" returns.
		/// </summary>
		public static void ShowCodeEditor(CodeEditor.Language language, CodeEditor.ParseType parseType, string name, string code, CodeEditor.ShowCodeEditorParameterEvent parameterEventhandler)
		{
			if (CodeEditor.openForms.ContainsKey(name))
			{
				var txt = SwissAddonFramework.UI.Dialogs.MessageBox.Show("There is already a code window open for this rule. Do you really want to open it again?", "Yes", "No", SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button2);
				if (txt != SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1)
				{
					if (txt == SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button2)
					{
						CodeEditor.openForms[name].SAPForm.Visible = true;
					}
					return;
				}
			}
			CodeEditor codeEditor = new CodeEditor(language, parseType, name, code);
			codeEditor.LoadToSap();
			if (parameterEventhandler != null)
			{
				parameterEventhandler(codeEditor);
			}
			// After a "Yes" on a duplicate, the new window is shown but not registered. The table
			// keeps pointing at the first window, so closing the duplicate leaves that entry in
			// place.
			if (!CodeEditor.openForms.ContainsKey(name))
			{
				CodeEditor.openForms.Add(name, codeEditor);
			}
		}

		/// <summary>
		/// Opens a read-only window showing the source that failed to compile. Each non-warning
		/// error line is highlighted and listed, and the same errors are written to the debug log.
		/// </summary>
		public static void ShowCodeEditor(CodeEditor.Language language, CodeCompilerException ex)
		{
			SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("EVVILIX", "Compiler error. Please check your code and use the code checker in the code editor."), "OK");
			CodeEditor codeEditor = new CodeEditor(language, CodeEditor.ParseType.ALL, "CompilerException", ex.SourceCode);
			codeEditor.LoadToSap();
			string text = "\r\n";
			foreach (CompilerError current in ex.Errors)
			{
				if (!current.IsWarning)
				{
					codeEditor.MarkLine(current.Line - 1, 0, true);
					codeEditor.AddMessage(CodeEditor.MessageType.ERROR, current.Line, current.ErrorText + " (" + current.ErrorNumber + ")");
					text += CodeEditor.MessageType.ERROR.ToString() + " - Line: " + current.Line.ToString() + " - " + current.ErrorText + " (" + current.ErrorNumber + ")\r\n";
				}
			}
			Debug.WriteMessage(text, SwissAddonFramework.Messaging.Debug.DebugLevel.INFO);
			// Setting this to false makes the text read-only and disables save, parse, snippet,
			// undo and redo. It also stops the close prompt and SaveText from acting.
			codeEditor.SaveButton = false;
		}

		/// <summary>
		/// Only stores the settings. InitComponents reads them later to build the lexer and load
		/// the text.
		/// </summary>
		public CodeEditor(CodeEditor.Language language, CodeEditor.ParseType parseType, string name, string code) : base(true, "COR_CUST_EDITOR", UniqueStringGenerator.Next())
		{
			this.name = name;
			this.language = language;
			this.parseType = parseType;
			this.originalCode = code;
		}

		/// <summary>
		/// Leaves name and code null, and language and parseType at their zero values, CS and ALL.
		/// </summary>
		public CodeEditor() : base(true, "COR_CUST_EDITOR", UniqueStringGenerator.Next())
		{
		}

		/// <summary>
		/// Starts from the base rectangle but forces the same 800 by 550 size that
		/// InitializeComponent gives the control.
		/// </summary>
		protected override Rectangle GetInitialDimensions()
		{
			Rectangle initialDimensions = base.GetInitialDimensions();
			initialDimensions.Width = 800;
			initialDimensions.Height = 550;
			return initialDimensions;
		}

		protected override void InitComponents()
		{
			try
			{
				this.InitializeComponent();
				// The close handler is registered for a mode mask that has every bit set except
				// Undefined.
				this.sapForm.AddHandler_Close(~SwissAddonFramework.UI.Components.ModeComponent.FormModes.Undefined, delegate(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose eventInfo)
				{
					this.CodeEditor_FormClosing(eventInfo);
				});
				switch (this.language)
				{
				case CodeEditor.Language.CS:
				{
					QWhale.Syntax.Parsers.CsParser syntaxParser;
					// Holds a preamble of imports, and for the narrower parse types also the
					// shared using code and globals. A separate parser parses it and its syntax
					// tree goes into the completion repository. Completion then knows these names
					// without them being part of the editable text.
					string text = null;
					switch (this.parseType)
					{
					case CodeEditor.ParseType.ALL:
						syntaxParser = new QWhale.Syntax.Parsers.CsParser();
						text = "using System;using SwissAddonFramework.UI.Components;using SwissAddonFramework.UI.Dialogs;using SwissAddonFramework.Messaging;using customize = SwissAddonFramework;\r\n";
						break;
					case CodeEditor.ParseType.CLASS:
						// For a class body, completion treats the text as the body of a class
						// named after this editor inside the EvviLix namespace.
						syntaxParser = new QWhale.Syntax.CsClassBodyParser2("EvviLix", this.name);
						text = "using System;using SwissAddonFramework.UI.Components;using SwissAddonFramework.UI.Dialogs;using SwissAddonFramework.Messaging;using customize = SwissAddonFramework;\r\n\n" + CodeManager.GetCSManager().Usingscode;
						break;
					case CodeEditor.ParseType.METHOD:
						syntaxParser = new QWhale.Syntax.CsMethodBodyParser2("EvviLix", "Helper", this.name, "JalteTix.Logic.CustomizeEvent pVal");
						// The globals are wrapped in namespace EvviLix and partial class Helper,
						// the same names passed to the method-body parser. Completion therefore
						// sees them as members of the class the method lives in.
						text = "using System;using SwissAddonFramework.UI.Components;using SwissAddonFramework.UI.Dialogs;using SwissAddonFramework.Messaging;using customize = SwissAddonFramework;\r\n\n" + CodeManager.GetCSManager().Usingscode + "\n\npublic namespace EvviLix\n{\npublic partial class Helper\n{\n" + CodeManager.GetCSManager().Globalcode + "\n}\n}";
						break;
					// Unreachable for defined ParseType values. If it is reached, text stays null
					// and no preamble is registered.
					default:
						syntaxParser = new QWhale.Syntax.Parsers.CsParser();
						break;
					}
					if (text != null)
					{
						QWhale.Syntax.Parsers.CsParser csParser = new QWhale.Syntax.Parsers.CsParser();
						csParser.Strings = new QWhale.Syntax.StringList();
						csParser.Strings.Text = text;
						csParser.ReparseText();
						syntaxParser.CompletionRepository.RegisterSyntaxTree(csParser.SyntaxTree);
					}
					((QWhale.Syntax.Parsers.NetSyntaxParser)syntaxParser).RegisterAllAssemblies();
					this.compiler = new JalteTix.Logic.Code.Compiler(JalteTix.Logic.Code.Language.CS);
					this.textSource.Lexer = syntaxParser;
					break;
				}
				case CodeEditor.Language.VBNET:
				{
					QWhale.Syntax.Parsers.VbParser syntaxParser;
					string text = null;
					switch (this.parseType)
					{
					case CodeEditor.ParseType.ALL:
						syntaxParser = new QWhale.Syntax.Parsers.VbParser();
						text = "Imports System\r\nImports SwissAddonFramework.UI.Components\r\nImports SwissAddonFramework.UI.Dialogs\r\nImports SwissAddonFramework.Messaging\r\nImports customize = SwissAddonFramework\r\nImports Microsoft.VisualBasic\r\n";
						break;
					case CodeEditor.ParseType.CLASS:
						syntaxParser = new QWhale.Syntax.VBClassBodyParser2("EvviLix", this.name);
						text = "Imports System\r\nImports SwissAddonFramework.UI.Components\r\nImports SwissAddonFramework.UI.Dialogs\r\nImports SwissAddonFramework.Messaging\r\nImports customize = SwissAddonFramework\r\nImports Microsoft.VisualBasic\r\n\n" + CodeManager.GetVBManager().Usingscode;
						break;
					case CodeEditor.ParseType.METHOD:
						syntaxParser = new QWhale.Syntax.VBMethodBodyParser2("EvviLix", "Helper", this.name, "JalteTix.Logic.CustomizeEvent pVal");
						// Same layout as the C# method case, in VB syntax: the globals are wrapped
						// in Namespace EvviLix and Partial Class Helper.
						text = "Imports System\r\nImports SwissAddonFramework.UI.Components\r\nImports SwissAddonFramework.UI.Dialogs\r\nImports SwissAddonFramework.Messaging\r\nImports customize = SwissAddonFramework\r\nImports Microsoft.VisualBasic\r\n\n" + CodeManager.GetVBManager().Usingscode + "\n\nPublic Namespace EvviLix\n\nPublic Partial Class Helper\n\n" + CodeManager.GetVBManager().Globalcode + "\nEnd Class\nEnd Namespace";
						break;
					default:
						syntaxParser = new QWhale.Syntax.Parsers.VbParser();
						break;
					}
					if (text != null)
					{
						QWhale.Syntax.Parsers.VbParser vbParser = new QWhale.Syntax.Parsers.VbParser();
						vbParser.Strings = new QWhale.Syntax.StringList();
						vbParser.Strings.Text = text;
						vbParser.ReparseText();
						syntaxParser.CompletionRepository.RegisterSyntaxTree(vbParser.SyntaxTree);
					}
					((QWhale.Syntax.Parsers.NetSyntaxParser)syntaxParser).RegisterAllAssemblies();
					this.compiler = new JalteTix.Logic.Code.Compiler(JalteTix.Logic.Code.Language.VBNET);
					this.textSource.Lexer = syntaxParser;
					this.tsSnippet.Enabled = false;
					break;
				}
				case CodeEditor.Language.SQL:
				{
					QWhale.Syntax.Parsers.MSSQLParser mSSQLParser = new QWhale.Syntax.Parsers.MSSQLParser();
					// The SQL lexer gets outlining, smart indent, completion, quick info and case
					// and space formatting. No compiler is set, and the parse button runs
					// ParseSQL.
					mSSQLParser.Options = QWhale.Syntax.SyntaxOptions.Outline | QWhale.Syntax.SyntaxOptions.SmartIndent | QWhale.Syntax.SyntaxOptions.CodeCompletion | QWhale.Syntax.SyntaxOptions.QuickInfoTips | QWhale.Syntax.SyntaxOptions.FormatCase | QWhale.Syntax.SyntaxOptions.FormatSpaces;
					this.textSource.Lexer = mSSQLParser;
					this.tsParse.Enabled = true;
					this.tsSnippet.Enabled = false;
					break;
				}
				// Shell text gets no lexer and cannot be parsed or given snippets.
				case CodeEditor.Language.SHELL:
					this.tsParse.Enabled = false;
					this.tsSnippet.Enabled = false;
					break;
				case CodeEditor.Language.EASYFUNCTION:
				case CodeEditor.Language.ROWFUNCTION:
				{
					JalteTix.Logic.EasyFunction.EasyFunctionParser easyFunctionParser = new JalteTix.Logic.EasyFunction.EasyFunctionParser();
					this.textSource.Lexer = easyFunctionParser;
					this.tsParse.Enabled = true;
					this.tsSnippet.Enabled = false;
					// Keeps the parser's snippet list on the entry the user selected in the
					// completion list.
					this.synEditor.NeedCodeCompletion += delegate(object sender, QWhale.Syntax.CodeCompletionArgs e)
					{
						easyFunctionParser.CodeSnippets.SelIndex = e.SelIndex;
					};
					this.CreateCommandToolStripItems(this.language);
					break;
				}
				}
				// The text is loaded only after the lexer is set, so the first display is already
				// highlighted. dirty is then cleared so the loaded text is not counted as an
				// unsaved change.
				this.Text = CodeEditor.DefaultFormTitle;
				this.textSource.Text = this.originalCode;
				this.dirty = false;
			}
			catch (Exception ex)
			{
				ModuleUtils.Log(ex);
			}
		}

		public void SetFormTitle(string title)
		{
			this.Text = title;
		}

		public void AppendFormTitle(string title)
		{
			// A null or empty title is ignored. Otherwise " * title" is appended, giving for
			// example "zenterel customize editor * Rule1".
			if (!string.IsNullOrEmpty(title))
			{
				this.Text += string.Format(" * {0}", title);
			}
		}

		public void ExcludeCodePart(CodeManager.ExcludeCodePart part)
		{
			this.excludeCodePart = part;
		}

		public void MarkLine(int lineNumber, int style, bool mark)
		{
			// The window runs on a thread of its own; a caller on another thread (the client's) is
			// handed on to it, as a message to the window would be.
			if (this.InvokeRequired)
			{
				// Re-runs the same call on the window's thread and returns, so the style is
				// applied only once.
				this.Invoke(new Action(() => this.MarkLine(lineNumber, style, mark)));
				return;
			}
			if (mark)
			{
				this.synEditor.Source.LineStyles.SetLineStyle(lineNumber, style);
			}
			else
			{
				this.synEditor.Source.LineStyles.RemoveLineStyle(lineNumber);
			}
		}

		/// <summary>
		/// Adds a row with the type icon, a running number, the line and the text. The running
		/// number is the list count after adding, so the third message shows 3.
		/// </summary>
		public void AddMessage(CodeEditor.MessageType messageType, int line, string description)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() => this.AddMessage(messageType, line, description)));
				return;
			}
			ListViewItem listViewItem = this.lstError.Items.Add("", (int)messageType);
			listViewItem.SubItems.Add(this.lstError.Items.Count.ToString());
			listViewItem.SubItems.Add(line.ToString());
			listViewItem.SubItems.Add(description);
		}

		public void ClearMessages()
		{
			this.lstError.Items.Clear();
		}

		/// <summary>
		/// The getter reads only the save button. The setter switches all editing buttons and
		/// read-only mode together and clears the editor's modified state.
		/// </summary>
		public bool SaveButton
		{
			get
			{
				return this.tsSave.Enabled;
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new Action(() => this.SaveButton = value));
					return;
				}
				this.tsSave.Enabled = value;
				this.tsSnippet.Enabled = value;
				this.tsParse.Enabled = value;
				this.tsBUndo.Enabled = value;
				this.tsRedo.Enabled = value;
				this.synEditor.ResetModified();
				this.synEditor.ReadOnly = !value;
			}
		}

		/// <summary>
		/// Easy-function and row-function editors both get a command picker. Row-function editors
		/// also get a second picker for row commands. Choosing an entry inserts its snippet into
		/// the text.
		/// </summary>
		private void CreateCommandToolStripItems(CodeEditor.Language language)
		{
			if (language == CodeEditor.Language.EASYFUNCTION || language == CodeEditor.Language.ROWFUNCTION)
			{
				this.toolStrip.Items.Add("Select Command:");
				ToolStripComboBox toolStripComboBox = new ToolStripComboBox();
				toolStripComboBox.ComboBox.SelectionChangeCommitted += new EventHandler(this.cmbEasyFunctionCommands_SelectionChangeCommitted);
				toolStripComboBox.ComboBox.MouseWheel += new MouseEventHandler(this.ComboBox_MouseWheel);
				toolStripComboBox.ComboBox.ValueMember = "Value";
				toolStripComboBox.ComboBox.DisplayMember = "Value";
				toolStripComboBox.ComboBox.DataSource = JalteTix.Logic.EasyFunction.CommandSelector.GetCommands();
				toolStripComboBox.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				this.toolStrip.Items.Add(toolStripComboBox);
			}
			if (language == CodeEditor.Language.ROWFUNCTION)
			{
				this.toolStrip.Items.Add("Select Row Command:");
				ToolStripComboBox toolStripComboBox2 = new ToolStripComboBox();
				toolStripComboBox2.ComboBox.SelectionChangeCommitted += new EventHandler(this.ComboBox_SelectionChangeCommitted);
				toolStripComboBox2.ComboBox.MouseWheel += new MouseEventHandler(this.ComboBox_MouseWheel);
				toolStripComboBox2.ComboBox.ValueMember = "Value";
				toolStripComboBox2.ComboBox.DisplayMember = "Value";
				toolStripComboBox2.ComboBox.DataSource = JalteTix.Logic.RowFunction.CommandSelector.GetCommands();
				toolStripComboBox2.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				this.toolStrip.Items.Add(toolStripComboBox2);
			}
		}

		private void cmbEasyFunctionCommands_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			JalteTix.Logic.EasyFunction.CommandSelector.CommandItem commandItem = (JalteTix.Logic.EasyFunction.CommandSelector.CommandItem)comboBox.SelectedItem;
			this.textSource.Insert(commandItem.Snippet);
		}

		private void ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			JalteTix.Logic.RowFunction.CommandSelector.CommandItem commandItem = (JalteTix.Logic.RowFunction.CommandSelector.CommandItem)comboBox.SelectedItem;
			this.textSource.Insert(commandItem.Snippet);
		}

		/// <summary>
		/// Marks the wheel event as handled so scrolling over a closed picker does not move through
		/// its entries.
		/// </summary>
		private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
		{
			((HandledMouseEventArgs)e).Handled = true;
		}

		/// <summary>
		/// Does nothing while the editor is read-only. The flags are cleared even if nothing
		/// subscribes to Save.
		/// </summary>
		private void SaveText()
		{
			if (!this.synEditor.ReadOnly)
			{
				if (this.Save != null)
				{
					this.Save(this.textSource.Text);
				}
				this.textSource.Modified = false;
				this.dirty = false;
			}
		}

		private void tsSave_Click(object sender, EventArgs e)
		{
			this.SaveText();
		}

		private void tsFind_Click(object sender, EventArgs e)
		{
			this.synEditor.DisplaySearchDialog();
		}

		private void tsBUndo_Click(object sender, EventArgs e)
		{
			this.textSource.Undo();
		}

		private void tsRedo_Click(object sender, EventArgs e)
		{
			this.textSource.Redo();
		}

		private void tsSnippet_Click(object sender, EventArgs e)
		{
			this.synEditor.CodeSnippets();
		}

		/// <summary>
		/// The button also parses SQL and command-list text. F5 in executeShortcuts handles only C#
		/// and VB.NET. Shell text does nothing here.
		/// </summary>
		private void tsParse_Click(object sender, EventArgs e)
		{
			switch (this.language)
			{
			case CodeEditor.Language.CS:
				this.ParseCSCode();
				break;
			case CodeEditor.Language.VBNET:
				this.ParseVBCode();
				break;
			case CodeEditor.Language.EASYFUNCTION:
			case CodeEditor.Language.ROWFUNCTION:
				this.ParseEasyFunctionCode();
				break;
			case CodeEditor.Language.SQL:
				this.ParseSQL();
				break;
			}
		}

		/// <summary>
		/// Compiles the full program with the edited text in place, then lists non-warning errors
		/// with their line numbers shifted by subLinesCount. The OK message, which shows the
		/// editor's line count, is added only when the compiler reports no errors.
		/// </summary>
		private void ParseCode(int subLinesCount, string code)
		{
			this.results = this.compiler.CompileScript(false, false, code);
			this.ClearMessages();
			foreach (CompilerError compilerError in this.results.Errors)
			{
				if (!compilerError.IsWarning)
				{
					this.AddMessage(compilerError.IsWarning ? CodeEditor.MessageType.WARNING : CodeEditor.MessageType.ERROR, compilerError.Line - subLinesCount, compilerError.ErrorText + " (" + compilerError.ErrorNumber + ")");
				}
			}
			if (!this.results.Errors.HasErrors)
			{
				this.AddMessage(CodeEditor.MessageType.OK, this.textSource.Lines.Count, LanguageManager.T("EVVILIX", "Successfully parsed"));
			}
		}

		private void ParseCSCode()
		{
			if (this.globalSourcecode == null)
			{
				this.globalSourcecode = CodeManager.GetCSManager().GetPartialSourcecode(this.excludeCodePart, this.name);
				int placeholderIndex = this.globalSourcecode.IndexOf("%%%toReplace%%%");
				if (placeholderIndex >= 0)
				{
					string input = this.globalSourcecode.Substring(0, placeholderIndex);
					Regex regex = new Regex("\r\n|\r");
					MatchCollection match = regex.Matches(input);
					this.globalAboveLines = match.Count;
				}
			}
			string code = this.globalSourcecode.Replace("%%%toReplace%%%", this.textSource.Text);
			this.ParseCode(this.globalAboveLines, code);
		}

		private void ParseVBCode()
		{
			if (this.globalSourcecode == null)
			{
				this.globalSourcecode = CodeManager.GetVBManager().GetPartialSourcecode(this.excludeCodePart, this.name);
				int placeholderIndex = this.globalSourcecode.IndexOf("%%%toReplace%%%");
				if (placeholderIndex >= 0)
				{
					string input = this.globalSourcecode.Substring(0, placeholderIndex);
					Regex regex = new Regex("\r\n|\r");
					MatchCollection match = regex.Matches(input);
					this.globalAboveLines = match.Count;
				}
			}
			string code = this.globalSourcecode.Replace("%%%toReplace%%%", this.textSource.Text);
			this.ParseCode(this.globalAboveLines, code);
		}

		/// <summary>
		/// Only MSSQL is validated. HANA gets an info message, and any other database type adds
		/// nothing after the list is cleared.
		/// </summary>
		private void ParseSQL()
		{
			this.ClearMessages();
			string errorMessage = string.Empty;
			int errorLine = 0;
			if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.MSSQL)
			{
				if (JalteTix.Logic.SqlParser.IsValidSQL(this.textSource.Text, out errorMessage, out errorLine))
				{
					this.AddMessage(CodeEditor.MessageType.OK, this.textSource.Lines.Count, LanguageManager.T("EVVILIX", "Successfully parsed"));
				}
				else
				{
					this.AddMessage(CodeEditor.MessageType.ERROR, errorLine, errorMessage);
				}
			}
			else
			{
				if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
				{
					this.AddMessage(CodeEditor.MessageType.INFO, 0, "SQL parsing is not yet available for SAP Hana.");
				}
			}
		}

		private void ParseEasyFunctionCode()
		{
			this.ClearMessages();
			bool invalidFound = false;
			string[] lines = this.textSource.Text.Split(new char[]
			{
				'\r'
			});
			for (int i = 0; i < lines.Length; i++)
			{
				string text = lines[i].Trim();
				if (!string.IsNullOrEmpty(text) && !JalteTix.Logic.EasyFunction.SyntaxChecker.ValidateCommand(text))
				{
					this.AddMessage(CodeEditor.MessageType.ERROR, i + 1, string.Format("{0}: {1}", LanguageManager.T("EVVILIX", "Invalid command"), text));
					invalidFound = true;
				}
			}
			if (!invalidFound)
			{
				this.AddMessage(CodeEditor.MessageType.OK, this.textSource.Lines.Count, LanguageManager.T("EVVILIX", "Successfully parsed"));
			}
		}

		private void tsPrintMenu_ButtonClick(object sender, EventArgs e)
		{
			this.synEditor.Printing.ExecutePrintDialog();
		}

		/// <summary>
		/// The chosen options are applied only when the dialog returns OK.
		/// </summary>
		private void tsPrintOptions_Click(object sender, EventArgs e)
		{
			DialogResult dialogResult = this.synEditor.Printing.ExecutePrintOptionsDialog();
			if (dialogResult == DialogResult.OK)
			{
				this.synEditor.Printing.Options = this.synEditor.Printing.PrintOptionsDialog.Options;
			}
		}

		private void tsPrinterSetup_Click(object sender, EventArgs e)
		{
			this.synEditor.Printing.ExecutePageSetupDialog();
		}

		private void tsPrintPreview_Click(object sender, EventArgs e)
		{
			this.synEditor.Printing.ExecutePrintPreviewDialog();
		}

		/// <summary>
		/// Reads the Line column, which is 1-based, and moves to that line in the editor's 0-based
		/// index, then to its end.
		/// </summary>
		private void lstError_DoubleClick(object sender, EventArgs e)
		{
			if (this.lstError.SelectedItems.Count > 0)
			{
				this.synEditor.Select();
				this.synEditor.MoveToLine(int.Parse(this.lstError.SelectedItems[0].SubItems[2].Text) - 1);
				this.synEditor.MoveLineEnd();
			}
		}

		private void synEditor_TextChanged(object sender, EventArgs e)
		{
			this.dirty = true;
		}

		/// <summary>
		/// The prompt appears only for unsaved changes in an editable window. "Cancel" (Button3)
		/// sets ExecuteSAPAction to false, "Yes" saves first, and "No" closes without saving. The
		/// registry entry is removed afterwards whichever button was chosen.
		/// </summary>
		private void CodeEditor_FormClosing(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose e)
		{
			if (this.dirty && this.SaveButton)
			{
				SwissAddonFramework.UI.Dialogs.MessageBox.Buttons buttons = SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("EVVILIX", "Do you want to save your changes?"), LanguageManager.T("EVVILIX", "Yes"), LanguageManager.T("EVVILIX", "No"), LanguageManager.T("EVVILIX", "Cancel"), SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1);
				e.ExecuteSAPAction = (buttons != SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button3);
				if (buttons == SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1)
				{
					this.SaveText();
				}
			}
			if (CodeEditor.openForms.ContainsKey(this.name) && CodeEditor.openForms[this.name] == this)
			{
				CodeEditor.openForms.Remove(this.name);
			}
		}

		private void CodeEditor_KeyDown(object sender, KeyEventArgs e)
		{
			this.executeShortcuts(e);
		}

		private void synEditor_KeyDown(object sender, KeyEventArgs e)
		{
			this.executeShortcuts(e);
		}

		/// <summary>
		/// Both the form and the editor route keys here. F5 parses C# and VB.NET, and Ctrl+S saves.
		/// </summary>
		private void executeShortcuts(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5)
			{
				switch (this.language)
				{
				case CodeEditor.Language.CS:
					this.ParseCSCode();
					break;
				case CodeEditor.Language.VBNET:
					this.ParseVBCode();
					break;
				}
			}
			else
			{
				if (e.KeyCode == Keys.S && e.Control)
				{
					this.SaveText();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the toolbar above a horizontal split, with the editor on top and the message list
		/// below. It adds a line style named "Exception" to the editor and names the icons in the
		/// order the MessageType values use.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			QWhale.Editor.EditLineStyle editLineStyle = new QWhale.Editor.EditLineStyle();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CodeEditor));
			this.textSource = new TextSource(this.components);
			this.toolStrip = new ToolStrip();
			this.tsSave = new ToolStripButton();
			this.tsPrintMenu = new ToolStripSplitButton();
			this.tsPrintOptions = new ToolStripMenuItem();
			this.tsPrinterSetup = new ToolStripMenuItem();
			this.tsPrintPreview = new ToolStripMenuItem();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.tsParse = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.tsBUndo = new ToolStripButton();
			this.tsRedo = new ToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.tsFind = new ToolStripButton();
			this.tsSnippet = new ToolStripButton();
			this.splitContainer = new SplitContainer();
			this.synEditor = new QWhale.Editor.SyntaxEdit(this.components);
			this.lstError = new ListView();
			this.type = new ColumnHeader();
			this.index = new ColumnHeader();
			this.line = new ColumnHeader();
			this.description = new ColumnHeader();
			this.imageList = new ImageList(this.components);
			this.toolStrip.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			base.SuspendLayout();
			this.textSource.HighlightHyperText = true;
			this.toolStrip.Items.AddRange(new ToolStripItem[]
			{
				this.tsSave,
				this.tsPrintMenu,
				this.toolStripSeparator3,
				this.tsParse,
				this.toolStripSeparator1,
				this.tsBUndo,
				this.tsRedo,
				this.toolStripSeparator2,
				this.tsFind,
				this.tsSnippet
			});
			this.toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			this.toolStrip.Location = new Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new Size(800, 23);
			this.toolStrip.TabIndex = 4;
			this.toolStrip.Text = "toolStrip1";
			this.tsSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsSave.Image = JalteTix.Properties.Resources.saveHS;
			this.tsSave.ImageTransparentColor = Color.Magenta;
			this.tsSave.Name = "tsSave";
			this.tsSave.Size = new Size(23, 20);
			this.tsSave.Text = "Save code (Ctrl + S)";
			this.tsSave.Click += new EventHandler(this.tsSave_Click);
			this.tsPrintMenu.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsPrintMenu.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.tsPrintOptions,
				this.tsPrinterSetup,
				this.tsPrintPreview
			});
			this.tsPrintMenu.Image = JalteTix.Properties.Resources.PrintHS;
			this.tsPrintMenu.ImageTransparentColor = Color.Magenta;
			this.tsPrintMenu.Name = "tsPrintMenu";
			this.tsPrintMenu.Size = new Size(32, 20);
			this.tsPrintMenu.Text = "Print";
			this.tsPrintMenu.ButtonClick += new EventHandler(this.tsPrintMenu_ButtonClick);
			this.tsPrintOptions.Image = JalteTix.Properties.Resources.PropertiesHS;
			this.tsPrintOptions.Name = "tsPrintOptions";
			this.tsPrintOptions.Size = new Size(152, 22);
			this.tsPrintOptions.Text = "Print options ...";
			this.tsPrintOptions.Click += new EventHandler(this.tsPrintOptions_Click);
			this.tsPrinterSetup.Image = JalteTix.Properties.Resources.PrintSetupHS;
			this.tsPrinterSetup.Name = "tsPrinterSetup";
			this.tsPrinterSetup.Size = new Size(152, 22);
			this.tsPrinterSetup.Text = "Printer setup ...";
			this.tsPrinterSetup.Click += new EventHandler(this.tsPrinterSetup_Click);
			this.tsPrintPreview.Image = JalteTix.Properties.Resources.PrintPreviewHS;
			this.tsPrintPreview.Name = "tsPrintPreview";
			this.tsPrintPreview.Size = new Size(152, 22);
			this.tsPrintPreview.Text = "Print preview ...";
			this.tsPrintPreview.Click += new EventHandler(this.tsPrintPreview_Click);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new Size(6, 23);
			this.tsParse.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsParse.Image = JalteTix.Properties.Resources.CheckGrammarHS;
			this.tsParse.ImageTransparentColor = Color.Magenta;
			this.tsParse.Name = "tsParse";
			this.tsParse.Size = new Size(23, 20);
			this.tsParse.Text = "Parse code (F5)";
			this.tsParse.Click += new EventHandler(this.tsParse_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 23);
			this.tsBUndo.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsBUndo.Image = JalteTix.Properties.Resources.Edit_UndoHS;
			this.tsBUndo.ImageTransparentColor = Color.Magenta;
			this.tsBUndo.Name = "tsBUndo";
			this.tsBUndo.Size = new Size(23, 20);
			this.tsBUndo.Text = "Undo (Ctrl + Z)";
			this.tsBUndo.Click += new EventHandler(this.tsBUndo_Click);
			this.tsRedo.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsRedo.Image = JalteTix.Properties.Resources.Edit_RedoHS;
			this.tsRedo.ImageTransparentColor = Color.Magenta;
			this.tsRedo.Name = "tsRedo";
			this.tsRedo.Size = new Size(23, 20);
			this.tsRedo.Text = "Redo";
			this.tsRedo.Click += new EventHandler(this.tsRedo_Click);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(6, 23);
			this.tsFind.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsFind.Image = JalteTix.Properties.Resources.FindHS;
			this.tsFind.ImageTransparentColor = Color.Magenta;
			this.tsFind.Name = "tsFind";
			this.tsFind.Size = new Size(23, 20);
			this.tsFind.Text = "Find (Ctrl + F)";
			this.tsFind.Click += new EventHandler(this.tsFind_Click);
			this.tsSnippet.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsSnippet.Image = JalteTix.Properties.Resources.snippet;
			this.tsSnippet.ImageTransparentColor = Color.Magenta;
			this.tsSnippet.Name = "tsSnippet";
			this.tsSnippet.Size = new Size(23, 20);
			this.tsSnippet.Text = "Insert code snippet (Ctrl + J + X)";
			this.tsSnippet.Click += new EventHandler(this.tsSnippet_Click);
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.Location = new Point(0, 23);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = Orientation.Horizontal;
			this.splitContainer.Panel1.Controls.Add(this.synEditor);
			this.splitContainer.Panel2.Controls.Add(this.lstError);
			this.splitContainer.Size = new Size(800, 527);
			this.splitContainer.SplitterDistance = 454;
			this.splitContainer.TabIndex = 5;
			this.synEditor.BackColor = SystemColors.Window;
			this.synEditor.Cursor = Cursors.IBeam;
			this.synEditor.Dock = DockStyle.Fill;
			this.synEditor.Font = new Font("Courier New", 10f);
			this.synEditor.Gutter.Options = (QWhale.Editor.GutterOptions.ShowLineNumbers | QWhale.Editor.GutterOptions.ShowLineModificationsOnLineNumberMargin | QWhale.Editor.GutterOptions.ShowIndicatorMargin | QWhale.Editor.GutterOptions.ShowHoverIndicatorInIndicatorMargin);
			this.synEditor.HyperText.HighlightHyperText = true;
			editLineStyle.BackColor = Color.Black;
			editLineStyle.ForeColor = Color.FromArgb(255, 238, 98);
			editLineStyle.ImageIndex = 12;
			editLineStyle.Name = "Exception";
			this.synEditor.LineStyles.Add(editLineStyle);
			this.synEditor.Location = new Point(0, 0);
			this.synEditor.Name = "synEditor";
			this.synEditor.Outlining.AllowOutlining = true;
			this.synEditor.Size = new Size(800, 454);
			this.synEditor.Source = this.textSource;
			this.synEditor.TabIndex = 1;
			this.synEditor.TextChanged += new EventHandler(this.synEditor_TextChanged);
			this.synEditor.KeyDown += new KeyEventHandler(this.synEditor_KeyDown);
			this.lstError.Columns.AddRange(new ColumnHeader[]
			{
				this.type,
				this.index,
				this.line,
				this.description
			});
			this.lstError.Dock = DockStyle.Fill;
			this.lstError.FullRowSelect = true;
			this.lstError.GridLines = true;
			this.lstError.Location = new Point(0, 0);
			this.lstError.Name = "lstError";
			this.lstError.Size = new Size(800, 69);
			this.lstError.SmallImageList = this.imageList;
			this.lstError.TabIndex = 4;
			this.lstError.UseCompatibleStateImageBehavior = false;
			this.lstError.View = System.Windows.Forms.View.Details;
			this.lstError.DoubleClick += new EventHandler(this.lstError_DoubleClick);
			this.type.Text = "";
			this.type.Width = 22;
			this.index.Text = "";
			this.index.Width = 32;
			this.line.Text = "Line";
			this.line.Width = 64;
			this.description.Text = "Description";
			this.description.Width = 665;
			this.imageList.ImageStream = (ImageListStreamer)componentResourceManager.GetObject("imageList.ImageStream");
			this.imageList.TransparentColor = Color.Fuchsia;
			this.imageList.Images.SetKeyName(0, "Critical");
			this.imageList.Images.SetKeyName(1, "Warning");
			this.imageList.Images.SetKeyName(2, "Information");
			this.imageList.Images.SetKeyName(3, "OK");
			base.Controls.Add(this.splitContainer);
			base.Controls.Add(this.toolStrip);
			base.Name = "CodeEditor";
			base.Size = new Size(800, 550);
			this.KeyDown += new KeyEventHandler(this.CodeEditor_KeyDown);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
