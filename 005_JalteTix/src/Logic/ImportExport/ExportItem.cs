/*
 * Holds one exportable entry: its rule type, code, name and an export flag, all kept as plain
 * read-write properties.
 */
using System;

namespace JalteTix.Logic.ImportExport
{
    class ExportItem
    {
        private RuleType type;
        private string code;
        private string name;
        private bool export;

        /// <summary>
        /// The constructor assigns through the public properties, so it sets the same backing
        /// fields a caller would.
        /// </summary>
        public ExportItem(RuleType _type, string _code, string _name, bool _export)
        {
            Type = _type;
            Code = _code;
            Name = _name;
            Export = _export;
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool Export
        {
            get { return export; }
            set { export = value; }
        }

        public RuleType Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
