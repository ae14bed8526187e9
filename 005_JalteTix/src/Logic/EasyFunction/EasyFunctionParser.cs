/*
 * Feeds the QWhale editor a completion list of EasyFunction commands. EasyFunctionParser hands out
 * a CodeSnippetsProvider, whose constructor fills a private list of 32 snippets. Each snippet
 * holds a name, the call text with its quoted arguments, and a description. The list does not
 * change after construction. The members that return item data (name, text, description, column
 * text and priority) all index that one list, so a given position means the same snippet in each
 * of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using QWhale.Editor;
using QWhale.Common;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;

using System.Windows.Forms;

namespace JalteTix.Logic.EasyFunction
{
	/// <summary>
	/// Syntax parser for the EasyFunction editor; its one override supplies the command snippet
	/// list.
	/// </summary>
	class EasyFunctionParser : SyntaxParser
	{
		/// <summary>
		/// Builds a new provider, and with it a new list of 32 snippets, on every read; nothing is
		/// kept between reads.
		/// </summary>
		public override ICodeSnippetsProvider CodeSnippets
		{
			get
			{
				return new CodeSnippetsProvider();
			}
		}

		/// <summary>
		/// Implements the snippet, completion-list, list, import and export interfaces over one
		/// private list of snippets. Only the members that read that list, plus a few fixed
		/// settings, return data.
		/// </summary>
		public class CodeSnippetsProvider : ICodeSnippetsProvider
		{
			#region Data
			/// <summary>
			/// One completion entry. Name is returned by GetName and GetColumnText, Code by
			/// GetText, and Description by GetDescription and Descriptions.
			/// </summary>
			private class Snippet
			{
				public String Name { get; set; }
				public String Code { get; set; }
				public String Description { get; set; }
				public Snippet(String name, String code, String description)
				{
					this.Name = name;
					this.Code = code;
					this.Description = description;
				}
			}

			/// <summary>
			/// Private and filled only by the constructor, so it holds 32 entries for the
			/// provider's whole lifetime and Count always reports 32.
			/// </summary>
			private List<Snippet> snippets = new List<Snippet>();
			#endregion

			#region Constructor
			/// <summary>
			/// The order of the Add calls fixes each snippet's index, and with it its priority.
			/// Each Code string writes the call's arguments as one quoted string whose parts are
			/// separated by vertical bars, as in Calculate("|target|expression").
			/// </summary>
			public CodeSnippetsProvider()
			{
				snippets.Add(new Snippet("Calculate",
				                         "Calculate(\"|target|expression\")",
				                         "Calculate an expression"));
				snippets.Add(new Snippet("CallFunction",
				                         "CallFunction(\"|functionname\")",
				                         "Call an EasyFunction"));
				snippets.Add(new Snippet("CallRowFunction",
				                         "CallRowFunction(\"|functionname\")",
				                         "Call a RowFunction"));
				snippets.Add(new Snippet("Click",
				                         "Click(\"|itemid\")",
				                         "Click on an item"));
				snippets.Add(new Snippet("ColorField",
				                         "ColorField(\"|item|color\")",
				                         "Color a field"));
				snippets.Add(new Snippet("ColorText",
				                         "ColorText(\"|item|color\")",
				                         "Color a text"));
				snippets.Add(new Snippet("CopyPaste",
				                         "CopyPaste(\"|target|source\")",
				                         "Copy a value from the previous form"));
				snippets.Add(new Snippet("DisableField",
				                         "DisableField(\"|itemid\")",
				                         "Disable a field"));
				snippets.Add(new Snippet("DoubleClick",
				                         "DoubleClick(\"|itemid\")",
				                         "Double click on an item"));
				snippets.Add(new Snippet("EnableField",
				                         "EnableField(\"|itemid\")",
				                         "Enable a field"));
				snippets.Add(new Snippet("ExecutePrintDef",
				                         "ExecutePrintDef(\"|PrintDefNameId|OpenLayoutMode|parameters\")",
				                         "Execute a Print Definition"));
				snippets.Add(new Snippet("ExecuteUserQuery",
				                         "ExecuteUserQuery(\"|QueryCategory|QueryName\")",
				                         "Execute a User Query"));
				// Freeze and Unfreeze have no named parts, so their quoted argument holds only the
				// bar.
				snippets.Add(new Snippet("Freeze",
				                         "Freeze(\"|\")",
				                         "Freeze the active form"));
				snippets.Add(new Snippet("GetData",
				                         "GetData(\"|dictionarykey|item\")",
				                         "Get a field value and store it in memory"));
				snippets.Add(new Snippet("HideField",
				                         "HideField(\"|itemid\")",
				                         "Hide a field"));
				snippets.Add(new Snippet("HighlightRow",
				                         "HighlightRow(\"|matrixid|row\")",
				                         "Highlight a matrix row"));
				snippets.Add(new Snippet("MenuClick",
				                         "MenuClick(\"|menuid\")",
				                         "Click on a menu"));
				snippets.Add(new Snippet("ShowMessage",
				                         "ShowMessage(\"|message\")",
				                         "Show a message in a dialog box"));
                // Added right after ShowMessage, so ShowMessage has index 17 and MessageQuestion
                // has index 18, ahead of SetData at 19.
                snippets.Add(new Snippet("MessageQuestion",
                                         "MessageQuestion(\"|message\")",
                                         "Show a message in a dialog box with yes/no buttons"));
				snippets.Add(new Snippet("SetData",
				                         "SetData(\"|item|dictionarykey\")",
				                         "Get a value from memory and set it in a field"));
				snippets.Add(new Snippet("SetPaneLevel",
				                         "SetPaneLevel(\"|panelevel\")",
				                         "Change PaneLevel on the active form"));
				snippets.Add(new Snippet("SetValue",
				                         "SetValue(\"|target|value\")",
				                         "Set a value in a field"));
				snippets.Add(new Snippet("ShowField",
				                         "ShowField(\"|itemid\")",
				                         "Show a previously hidden field"));
				snippets.Add(new Snippet("ShowGrid",
				                         "ShowGrid(\"|nameid\")",
				                         "Show a grid"));
				snippets.Add(new Snippet("ShowUDTHandler",
				                         "ShowUDTHandler(\"|code|parameters\")",
				                         "Show a UDT Handler"));
				snippets.Add(new Snippet("SQLQuery",
				                         "SQLQuery(\"|target|query\")",
				                         "Run an SQL query and store the result in memory"));
				snippets.Add(new Snippet("StatusBarError",
				                         "StatusBarError(\"|message\")",
				                         "Display an error message in the status bar"));
				snippets.Add(new Snippet("StatusBarSuccess",
				                         "StatusBarSuccess(\"|message\")",
				                         "Display a message in the status bar"));
				snippets.Add(new Snippet("StatusBarWarning",
				                         "StatusBarWarning(\"|message\")",
				                         "Display a warning message in the status bar"));
				snippets.Add(new Snippet("StopSAPAction",
				                         "StopSAPAction(\"|TRUE|FALSE\")",
				                         "Permit/deny SAP from processing the current event"));
				snippets.Add(new Snippet("Unfreeze",
				                         "Unfreeze(\"|\")",
				                         "Unfreeze the active form"));
				snippets.Add(new Snippet("ViewData",
				                         "ViewData(\"|key\")",
				                         "View a value stored in memory"));
			}
			#endregion
			#region ICodeSnippetsProvider Members
			public ICodeSnippet FindByShortcut(String shortcut, Boolean caseSensitive)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Snippets are never indented, which matches UseIndent reporting false below.
			/// </summary>
			public Boolean ShouldIndent(ICodeSnippet snippet)
			{
				return false;
			}
			#endregion

			#region ICodeCompletionProvider Members
			public event ClosePopupEvent ClosePopup;

			/// <summary>
			/// A single column. GetColumnText ignores its column argument and always returns the
			/// snippet name.
			/// </summary>
			public Int32 ColumnCount
			{
				get { return 1; }
			}

			public Boolean ColumnVisible(Int32 column)
			{
				return true;
			}

			/// <summary>
			/// Builds a fresh array on every read, in list order, so Descriptions[i] always equals
			/// GetDescription(i). With 32 snippets the array has 32 entries.
			/// </summary>
			public String[] Descriptions
			{
				get
				{
					var list = new String[snippets.Count];
					for (var i = 0; i < snippets.Count; i++)
					{
						list[i] = snippets[i].Description;
					}
					return list;
				}
			}

			public String EditField
			{
				get { return String.Empty; }
				set { throw new NotImplementedException(); }
			}

			public String EditPath
			{
				get { throw new NotImplementedException(); }
			}

			public Boolean FormatDisplayText
			{
				get { throw new NotImplementedException(); }
			}

			/// <summary>
			/// The index must be in the range 0 to Count-1. Outside that range the List indexer
			/// throws ArgumentOutOfRangeException, and GetDescription, GetName and GetText behave
			/// the same way.
			/// </summary>
			public String GetColumnText(Int32 index, Int32 column)
			{
				return snippets[index].Name;
			}

			public String GetDescription(Int32 index)
			{
				return snippets[index].Description;
			}

			/// <summary>
			/// Every entry reports image index 0, while ImageIndexes is empty and Images is null,
			/// so the provider supplies no images.
			/// </summary>
			public Int32 GetImageIndex(Int32 index)
			{
				return 0;
			}

			public String GetName(Int32 index)
			{
				return snippets[index].Name;
			}

			public ICodeCompletionProvider GetParent()
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// The priority is the list position: Calculate, added first, gets 0 and ViewData,
			/// added last, gets 31.
			/// </summary>
			public Int32 GetPriority(Int32 index)
			{
				return index;
			}

			/// <summary>
			/// Returns the full call text; for example, index 0 gives
			/// Calculate("|target|expression").
			/// </summary>
			public String GetText(Int32 index)
			{
				return snippets[index].Code;
			}

			public Int32[] ImageIndexes
			{
				get { return new Int32[0]; }
			}

			public ImageList Images
			{
				get { return null; }
				set { throw new NotImplementedException(); }
			}

			public Int32 IndexOfName(String name, Boolean caseSensitive)
			{
				throw new NotImplementedException();
			}

			public void OnClosePopup(Object sender, ClosingEventArgs e)
			{
			}

			public void OnShowPopup(Object sender, ShowingEventArgs e)
			{
			}

			/// <summary>
			/// Stores whatever selection index is assigned; no member of the provider reads or
			/// changes it.
			/// </summary>
			public Int32 SelIndex { get; set; }

			/// <summary>
			/// Reports true. The descriptions are plain strings, and UseHtmlFormatting reports
			/// false.
			/// </summary>
			public Boolean ShowDescriptions
			{
				get { return true; }
				set { throw new NotImplementedException(); }
			}

			public event ShowPopupEvent ShowPopup;

			public void Sort(IComparer<ICodeCompletionProviderItem> comparer)
			{
				throw new NotImplementedException();
			}

			public void Sort()
			{
				throw new NotImplementedException();
			}

			public String[] Strings
			{
				get { throw new NotImplementedException(); }
			}

			public Boolean UseHtmlFormatting
			{
				get { return false; }
				set { throw new NotImplementedException(); }
			}

			public Boolean UseIndent
			{
				get { return false; }
				set { throw new NotImplementedException(); }
			}
			#endregion
			#region IList<ICodeCompletionProviderItem> Members
			public int IndexOf(ICodeCompletionProviderItem item)
			{
				throw new NotImplementedException();
			}

			public void Insert(int index, ICodeCompletionProviderItem item)
			{
				throw new NotImplementedException();
			}

			public void RemoveAt(int index)
			{
				throw new NotImplementedException();
			}

			public ICodeCompletionProviderItem this[int index]
			{
				get
				{
					throw new NotImplementedException();
				}
				set
				{
					throw new NotImplementedException();
				}
			}

			public void Add(ICodeCompletionProviderItem item)
			{
				throw new NotImplementedException();
			}

			public void Clear()
			{
				throw new NotImplementedException();
			}

			public bool Contains(ICodeCompletionProviderItem item)
			{
				throw new NotImplementedException();
			}

			public void CopyTo(ICodeCompletionProviderItem[] array, int arrayIndex)
			{
				throw new NotImplementedException();
			}

			/// <summary>
			/// Count and IsReadOnly together describe a read-only list of 32 entries.
			/// </summary>
			public int Count
			{
				get { return snippets.Count; }
			}

			public bool IsReadOnly
			{
				get { return true; }
			}

			public bool Remove(ICodeCompletionProviderItem item)
			{
				throw new NotImplementedException();
			}

			public IEnumerator<ICodeCompletionProviderItem> GetEnumerator()
			{
				throw new NotImplementedException();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				throw new NotImplementedException();
			}
			#endregion
			#region IExport Members

			public bool SaveFile(string fileName, Encoding encoding)
			{
				throw new NotImplementedException();
			}

			public bool SaveFile(string fileName)
			{
				throw new NotImplementedException();
			}

			public bool SaveStream(Stream stream, Encoding encoding)
			{
				throw new NotImplementedException();
			}

			public bool SaveStream(Stream stream)
			{
				throw new NotImplementedException();
			}

			public bool SaveStream(TextWriter writer)
			{
				throw new NotImplementedException();
			}

			#endregion
			#region IImport Members

			public bool LoadFile(string fileName, Encoding encoding)
			{
				throw new NotImplementedException();
			}

			public bool LoadFile(string fileName)
			{
				throw new NotImplementedException();
			}

			public bool LoadStream(Stream stream, Encoding encoding)
			{
				throw new NotImplementedException();
			}

			public bool LoadStream(Stream stream)
			{
				throw new NotImplementedException();
			}

			public bool LoadStream(TextReader reader)
			{
				throw new NotImplementedException();
			}
			#endregion
			#region Dummy
			private void Dummy()
			{
				if (GetType() == typeof(int))
				{
					ShowPopup(null, null);
					ClosePopup(null, null);
				}
			}
			#endregion
		}
	}
}
