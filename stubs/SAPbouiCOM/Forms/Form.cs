// Stand-in for the ERP client's UI API (SAPbouiCOM): a form of the client. The window is not drawn:
// when it opens, closes or changes while visible, one line per change goes to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public interface IForm
    {
        Items Items { get; }
    }

    /// <summary>The form settings of the client (its table settings dialog) for a matrix or grid of the form.</summary>
    public class FormSettings
    {
        public bool Enabled { get; set; }
        public string MatrixUID { get; set; }
    }

    public partial class Form : IForm
    {
        internal readonly Application app;
        private readonly Items items;
        private readonly DataSources dataSources;
        private string title = "";
        private bool visible;
        private bool closed;
        private bool shown;
        private bool closing;
        private BoFormMode mode = BoFormMode.fm_OK_MODE;

        internal Form(Application app, FormCreationParams cp)
        {
            this.app = app;
            UniqueID = cp.UniqueID;
            TypeEx = cp.FormType ?? "";
            BorderStyle = cp.BorderStyle;
            ObjectType = cp.ObjectType ?? "";
            items = new Items(this);
            dataSources = new DataSources(this);
        }

        public string UniqueID { get; private set; }
        public string TypeEx { get; private set; }
        public int Type { get { int t; return int.TryParse(TypeEx, out t) ? t : -1; } }
        public BoFormBorderStyle BorderStyle { get; private set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; } = 400;
        public int Height { get; set; } = 300;
        public int ClientWidth { get { return Width; } set { Width = value; } }
        public int ClientHeight { get { return Height; } set { Height = value; } }
        /// <summary>The pane shown: items with a pane range (FromPane..ToPane) show only on those panes.</summary>
        public int PaneLevel
        {
            get { return paneLevel; }
            set { if (paneLevel != value) { paneLevel = value; Changed("pane", value.ToString()); } }
        }

        private int paneLevel;
        public string DefButton { get; set; }
        public bool AutoManaged { get; set; }
        public FormSettings Settings { get; } = new FormSettings();

        public BoFormStateEnum State
        {
            get { return state; }
            set { state = value; Changed("state", value.ToString()); }
        }

        private BoFormStateEnum state;
        public int SupportedModes { get; set; }

        /// <summary>The form of the user-defined fields beside this one, or the main form of a side form ("" when none is open; Form.UDF.cs).</summary>
        public string UDFFormUID { get { return udfPartner != null && !udfPartner.Closed ? udfPartner.UniqueID : ""; } }

        /// <summary>The number of this form among the open forms of its type.</summary>
        public int TypeCount { get { return app.Forms.All.Where(f => f.TypeEx == TypeEx).ToList().IndexOf(this) + 1; } }

        /// <summary>The item with the focus; setting it moves the focus there.</summary>
        public string ActiveItem
        {
            get { return activeItem; }
            set { activeItem = value ?? ""; Changed("focus", activeItem); }
        }

        internal string activeItem = "";
        public Items Items { get { return items; } }

        /// <summary>The form as the client writes it: batch XML with its items (uid, type, position, size, panes, visible, linkto).</summary>
        public string GetAsXML()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("<Application><forms><action type=\"update\"><form FormType=\"").Append(System.Security.SecurityElement.Escape(TypeEx))
              .Append("\" uid=\"").Append(System.Security.SecurityElement.Escape(UniqueID)).Append("\" title=\"").Append(System.Security.SecurityElement.Escape(title))
              .Append("\" left=\"").Append(Left).Append("\" top=\"").Append(Top).Append("\" width=\"").Append(Width).Append("\" height=\"").Append(Height)
              .Append("\"><items><action type=\"update\">");
            foreach (Item i in items.All)
                sb.Append("<item uid=\"").Append(System.Security.SecurityElement.Escape(i.UniqueID)).Append("\" type=\"").Append((int)i.Type)
                  .Append("\" left=\"").Append(i.Left).Append("\" top=\"").Append(i.Top).Append("\" width=\"").Append(i.Width).Append("\" height=\"").Append(i.Height)
                  .Append("\" from_pane=\"").Append(i.FromPane).Append("\" to_pane=\"").Append(i.ToPane).Append("\" visible=\"").Append(i.Visible ? 1 : 0)
                  .Append("\" enabled=\"").Append(i.Enabled ? 1 : 0).Append("\" linkto=\"").Append(System.Security.SecurityElement.Escape(i.LinkTo ?? "")).Append("\"/>");
            sb.Append("</action></items></form></action></forms></Application>");
            return sb.ToString();
        }
        public DataSources DataSources { get { return dataSources; } }

        public string Title
        {
            get { return title; }
            set { title = value ?? ""; Changed("title", "\"" + title + "\""); }
        }

        public BoFormMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                Changed("mode", value.ToString());
                // a form bound to a user-defined object: Add and Find mode start from one empty record
                if (value == BoFormMode.fm_ADD_MODE || value == BoFormMode.fm_FIND_MODE)
                    EmptyRecord();
            }
        }

        public bool Visible
        {
            get { return visible && !closed; }
            set
            {
                if (closed || visible == value)
                    return;
                visible = value;
                if (value)
                {
                    Print(shown ? "form shown" : "form opened");
                    foreach (Item item in items.All)
                        item.PrintState("  ");
                    if (!shown)
                    {
                        shown = true;
                        app.Forms.Raise(this, BoEventTypes.et_FORM_LOAD, false, null, null, -1);
                        app.Forms.Activate(this, true);
                    }
                }
                else
                    Print("form hidden");
            }
        }

        public bool Closed { get { return closed; } }

        public void Freeze(bool freeze)
        {
        }

        public void Select()
        {
            app.Forms.Activate(this);
        }

        public void Refresh()
        {
        }

        /// <summary>Applies the changes made to the form's items (nothing is drawn here).</summary>
        public void Update()
        {
        }

        /// <summary>The client's menu entries (e.g. 1282 Add, 1281 Find) while this form is active.</summary>
        public void EnableMenu(string MenuUID, bool EnableFlag)
        {
            enabledMenus[MenuUID] = EnableFlag;
        }

        internal readonly Dictionary<string, bool> enabledMenus = new Dictionary<string, bool>();

        /// <summary>
        /// Closing raises et_FORM_CLOSE before and after, then et_FORM_UNLOAD, as the client does for a
        /// close by the user or by code. A before handler that refuses keeps the form open.
        /// </summary>
        public void Close()
        {
            // A Close while the form is already closing (e.g. from a close handler) does nothing.
            if (closed || closing)
                return;
            closing = true;
            bool close = app.Forms.Raise(this, BoEventTypes.et_FORM_CLOSE, true, null, null, -1);
            closing = false;
            if (!close)
                return;
            closed = true;
            app.Forms.Remove(this);
            Print("form closed");
            // the side form of the user-defined fields closes with its main form
            if (udfPartner != null && !TypeEx.StartsWith("-"))
                udfPartner.Close();
            app.Forms.Raise(this, BoEventTypes.et_FORM_CLOSE, false, null, null, -1);
            app.Forms.Raise(this, BoEventTypes.et_FORM_UNLOAD, false, null, null, -1);
        }

        internal void Changed(string what, string value)
        {
            if (Visible)
                StandIn.Print("form " + UniqueID + " " + what + " " + value);
        }

        private void Print(string what)
        {
            StandIn.Print(what + " " + UniqueID + " type=" + TypeEx + " title=\"" + title + "\"");
        }
    }
}
