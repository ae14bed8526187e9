using System.Collections.Generic;
using SwissAddonFramework.UI.Components;

namespace SwissAddonFramework.UI.FunctionButton
{
    /// <summary>What a function button hands its handler: the form it was pressed on and the button (Key).</summary>
    public class FunctionButtonEvent
    {
        public FunctionButtonEvent(Form form)
        {
            Form = form;
        }

        public FunctionButtonEvent(Form form, string key, SAPbouiCOM.ItemEvent innerEvent) : this(form)
        {
            Key = key;
            sapEvent = innerEvent;
        }

        private readonly SAPbouiCOM.ItemEvent sapEvent;

        public Form Form { get; private set; }

        /// <summary>The unique id of the pressed button.</summary>
        public string Key { get; private set; }

        /// <summary>Whether the client raised the press within another event.</summary>
        public bool InnerEvent { get { return sapEvent != null && sapEvent.InnerEvent; } }

        /// <summary>The pressed button.</summary>
        public Item Item { get { return Form != null && Key != null ? Item.GetFromUID(Form, Key) : null; } }

        public int Row { get { return sapEvent != null ? sapEvent.Row : -1; } }

        public string ColUID { get { return sapEvent != null ? sapEvent.ColUID : ""; } }

        public SAPbouiCOM.BoEventTypes EventType { get { return sapEvent != null ? sapEvent.EventType : SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED; } }
    }

    /// <summary>
    /// A button the add-on puts on every form of a type (a client form such as 149, or its own): when such a
    /// form is loaded the button is added to it, and pressing it calls the handler with that form.
    /// </summary>
    public class FunctionButton
    {
        public delegate void FunctionButtonDelegate(FunctionButtonEvent e);

        private static readonly List<FunctionButton> buttons = new List<FunctionButton>();
        private static bool listening;

        private string uniqueID;
        private string caption;
        private string formType;
        /// <summary>Raised when the button is pressed on one of the forms.</summary>
        public event FunctionButtonDelegate FunctionEvent;
        private string image;
        private bool activateForChooseFromList;

        public FunctionButton(string uniqueID, string caption, string formType, FunctionButtonDelegate handler, string image, bool activateForChooseFromList)
        {
            this.uniqueID = uniqueID;
            this.caption = caption;
            this.formType = formType;
            if (handler != null)
                FunctionEvent += handler;
            this.image = image;
            this.activateForChooseFromList = activateForChooseFromList;
        }

        public string UniqueID { get { return uniqueID; } }

        /// <summary>The button's unique id.</summary>
        public string Key { get { return uniqueID; } set { uniqueID = value; } }

        /// <summary>The caption.</summary>
        public string Value { get { return caption; } set { caption = value; } }

        public string FormType { get { return formType; } set { formType = value; } }

        public string PicturePath { get { return image; } set { image = value; } }

        /// <summary>The last constructor argument: the button is not drawn on the form.</summary>
        public bool NoButton { get { return activateForChooseFromList; } set { activateForChooseFromList = value; } }

        /// <summary>Shown in the form's side bar instead of beside the form's buttons.</summary>
        public bool SideBar { get; set; }

        /// <summary>The place among the function buttons of the form.</summary>
        public int Position { get; set; }

        /// <summary>Puts the button on no more forms.</summary>
        public void Remove()
        {
            lock (buttons)
                buttons.Remove(this);
        }

        /// <summary>Puts the button on the forms of its type loaded from now on.</summary>
        public void Add()
        {
            lock (buttons)
            {
                if (!listening)
                {
                    Global.ItemEvent += Global_ItemEvent;
                    listening = true;
                }
                buttons.Add(this);
            }
        }

        private static void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            if (pVal.BeforeAction)
            {
                return;
            }
            string type = pVal.FormTypeEx;
            List<FunctionButton> list;
            lock (buttons)
            {
                list = buttons.FindAll(b => b.formType == type);
            }
            foreach (FunctionButton button in list)
            {
                if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_LOAD)
                {
                    SAPbouiCOM.Form form = B1Connector.GetB1Connector().Application.Forms.Item(formUID);
                    SAPbouiCOM.Item item = form.Items.Add(button.uniqueID, SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                    ((SAPbouiCOM.Button)item.Specific).Caption = button.caption;
                }
                else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && pVal.ItemUID == button.uniqueID && button.FunctionEvent != null)
                {
                    button.FunctionEvent(new FunctionButtonEvent(Form.GetFormFromUID(formUID), button.uniqueID, pVal));
                }
            }
        }
    }
}
