/*
 * Supplies a fixed list of row-function commands in alphabetical order. Each command pairs a name
 * with the snippet text to insert and a tooltip. The list is built once, in the private
 * constructor of a lazily created single instance, and GetCommands hands it out as a copy.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Logic.RowFunction
{
    class CommandSelector
    {
        /// <summary>Value == DisplayValue</summary>
        public class CommandItem : IComparable
        {
            public const string ValueMember = "Value";
            public const string DisplayMember = "Value";

            public string Value { get { return value; } }
            private string value = string.Empty;
            public string Snippet { get { return snippet; } }
            private string snippet = string.Empty;
            public string Tooltip { get { return tooltip; } }
            private string tooltip = string.Empty;

            public CommandItem(string value, string snippet, string tooltip)
            {
                this.value = value;
                this.snippet = snippet;
                this.tooltip = tooltip;
            }

            /// <summary>
            /// Items are ordered by Value with the culture-aware string comparison. obj must be a
            /// CommandItem, or the cast throws.
            /// </summary>
            public int CompareTo(object obj)
            {
                return Value.CompareTo(((CommandItem)obj).Value);
            }
        }
        
        private static CommandSelector instance;
        /// <summary>
        /// Private, so outside code reaches the list only through GetCommands.
        /// </summary>
        private static CommandSelector Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CommandSelector();
                }
                return instance;
            }
        }

        private List<CommandItem> commandItems = new List<CommandItem>();
        
        private CommandSelector()
        {
            // Snippets follow the form "$[Name.PARAM]", except LineNum, which takes no parameter.
            AddItem("Count", "$[Count.PARAM]", "Count");
            AddItem("Min", "$[Min.PARAM]", "Min");
            AddItem("Max", "$[Max.PARAM]", "Max");
            AddItem("Sum", "$[Sum.PARAM]", "Sum");
            AddItem("First", "$[First.PARAM]", "First");
            AddItem("Last", "$[Last.PARAM]", "Last");
            AddItem("Concatenate", "$[Concatenate.PARAM]", "Concatenate");
            AddItem("LineNum", "$[LineNum]", "LineNum");

            // Sort relies on CompareTo and gives Concatenate, Count, First, Last, LineNum, Max,
            // Min, Sum.
            commandItems.Sort();
        }

        private void AddItem(string value, string snippet, string tooltip)
        {
            commandItems.Add(new CommandItem(value, snippet, tooltip));
        }

        public static CommandItem[] GetCommands()
        {
            // Each call returns a new array, so callers cannot add, remove or reorder entries in
            // the shared list. The items themselves are shared but expose no setters.
            CommandItem[] result = new CommandItem[Instance.commandItems.Count];
            Instance.commandItems.CopyTo(result, 0);
            return result;
        }
    }
}
