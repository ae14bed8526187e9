using System;
using System.Collections.Generic;

namespace JalteTix.Logic.EasyFunction {
    /// <summary>
    /// Catalogue of command names, insertion snippets and tooltips for the editor, built once on
    /// first use.
    /// </summary>
    class CommandSelector {
        #region Fields
        private static CommandSelector instance;
        #endregion

        #region Singleton
        private static CommandSelector Instance {
            get {
                if(instance == null) {
                    instance = new CommandSelector();
                }
                return instance;
            }
        }
        #endregion

        #region Fields
        private List<CommandItem> commandItems = new List<CommandItem>();
        #endregion

        #region Constructor
        /// <summary>
        /// Arguments inside a snippet are separated by '|'. Listing a command here does not make it
        /// runnable, because CommandParser accepts only names that CommandFactory can create.
        /// </summary>
        private CommandSelector() {
            // add all of the commands here
            AddItem("Click", "Click(\"itemid\")", "Click on an item");
            AddItem("Calculate", "Calculate(\"itemid|expression\")", "Calculate an expressions");
            AddItem("CallFunction", "CallFunction(\"functionname\")", "Call an EasyFunction");
            AddItem("CallRowFunction", "CallRowFunction(\"functionname\")", "Call a RowFunction");
            AddItem("ColorField", "ColorField(\"itemid|color\")", "Color a field");
            AddItem("ColorText", "ColorText(\"itemid|color\")", "Color a text");
            AddItem("CopyPaste", "CopyPaste(\"targetitemid|sourceitemid\")", "Copy a value from the previous form");
            AddItem("DisableField", "DisableField(\"itemid\")", "Disable a field");
            AddItem("DoubleClick", "DoubleClick(\"itemid\")", "Double click on an item");
            AddItem("EnableField", "EnableField(\"itemid\")", "Enable a field");
            AddItem("ExecutePrintDef", "ExecutePrintDef(\"PrintDefNameId|OpenLayoutMode|parameters\")", "Execute a Print Definition");
            AddItem("ExecuteUserQuery", "ExecuteUserQuery(\"QueryCategory|QueryName\")", "Execute a User Query");
            AddItem("Freeze", "Freeze(\"\")", "Freeze the active form");
            AddItem("GetData", "GetData(\"parametername|itemid\")", "Get a field value and store it in memory");
            AddItem("HideField", "HideField(\"itemid\")", "Hide a field");
            AddItem("HighlightRow", "HighlightRow(\"matrixid|row\")", "Highlight a matrix row");
            AddItem("MenuClick", "MenuClick(\"menuid\")", "Click on a menu");
            AddItem("OpenDocument", "OpenDocument(\"doctype|docentry\")", "Open a document");
            AddItem("ShowMessage", "ShowMessage(\"message\")", "Show a message in a dialog box");
            AddItem("MessageQuestion", "MessageQuestion(\"message\")", "Show a message in a dialog box with yes/no buttons");
            AddItem("SetData", "SetData(\"itemid|parametername\")", "Get a value from memory and set it in a field");
            AddItem("SetPaneLevel", "SetPaneLevel(\"panelevel\")", "Change PaneLevel on the active form");
            AddItem("SetValue", "SetValue(\"itemid|value\")", "Set a value in a field");
            AddItem("ShowField", "ShowField(\"itemid\")", "Show a previously hidden field");
            AddItem("ShowGrid", "ShowGrid(\"nameid\")", "Show a Grid");
            AddItem("ShowUDTHandler", "ShowUDTHandler(\"UDTHandlerCode|parameters\")", "Show a UDT Handler");
            AddItem("SQLQuery", "SQLQuery(\"parametername|query\")", "Run an SQL query and store the result in memory");
            AddItem("StatusBarError", "StatusBarError(\"message\")", "Display an error message in the status bar");
            AddItem("StatusBarSuccess", "StatusBarSuccess(\"message\")", "Display a message in the status bar");
            AddItem("StatusBarWarning", "StatusBarWarning(\"message\")", "Display a warning message in the status bar");
            AddItem("StopSAPAction", "StopSAPAction(\"TRUE|FALSE\")", "Permit/deny SAP from processing the current event");
            AddItem("Unfreeze", "Unfreeze(\"\")", "Unfreeze the active form");
            AddItem("ViewData", "ViewData(\"parametername\")", "View a value stored in memory");

            // Sorts by Value with the culture-aware string comparison, so the list appears
            // alphabetical whatever order the AddItem calls are in.
            commandItems.Sort(); // MUST ALWAYS SORT BEFORE RETURNING
        }
        #endregion

        #region Methods
        private void AddItem(string value, string snippet, string tooltip) {
            commandItems.Add(new CommandItem(value, snippet, tooltip));
        }
        
        /// <summary>
        /// Returns a copy, so callers cannot reorder or change the shared list. The items are
        /// shared but have getters only.
        /// </summary>
        public static CommandItem[] GetCommands() {
            CommandItem[] items = new CommandItem[Instance.commandItems.Count];
            Instance.commandItems.CopyTo(items);
            return items;
        }
        #endregion

        #region Classes
        public class CommandItem : IComparable {
            private string value = String.Empty;
            private string snippet = String.Empty;
            private string tooltip = String.Empty;
            
            /// <summary>
            /// Both constants name Value, so a bound list shows and returns the command name.
            /// </summary>
            public const string ValueMember = "Value";
            public const string DisplayMember = "Value";

            #region Constructor
            public CommandItem(string value, string snippet, string tooltip) {
                this.value = value;
                this.snippet = snippet;
                this.tooltip = tooltip;
            }
            #endregion

            #region Properties
            public string Value {
                get { return value; }
            }
            public string Snippet {
                get { return snippet; }
            }
            public string Tooltip {
                get { return tooltip; }
            }
            #endregion

            #region Methods
            /// <summary>
            /// obj must be a CommandItem, otherwise the cast throws.
            /// </summary>
            public int CompareTo(object obj) {
                return this.Value.CompareTo(((CommandItem)obj).Value);
            }
            #endregion
        }
        #endregion
    }
}
