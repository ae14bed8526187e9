namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The arrow beside a field (LinkTo) that opens the form of the object whose key the field holds.
    /// </summary>
    public class LinkedButton : Item
    {
        private string objectType = "";

        private LinkedButton(string uniqueID) : base(uniqueID)
        {
        }

        public static LinkedButton CreateNew(string uniqueID)
        {
            return new LinkedButton(uniqueID);
        }

        public static LinkedButton GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new LinkedButton(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON; } }

        internal override void Attach(SAPbouiCOM.Form sapForm)
        {
            base.Attach(sapForm);
            ObjectType = objectType;
        }

        private SAPbouiCOM.LinkedButton Specific { get { return (SAPbouiCOM.LinkedButton)item.Specific; } }

        /// <summary>The object type opened (a number such as "2" for a business partner, or a user-defined object's code).</summary>
        public string ObjectType
        {
            get { return item != null ? (Specific.LinkedObjectType ?? ((int)Specific.LinkedObject).ToString()) : objectType; }
            set
            {
                objectType = value ?? "";
                if (item == null)
                    return;
                int type;
                if (int.TryParse(objectType, out type))
                {
                    Specific.LinkedObject = (SAPbouiCOM.BoLinkedObject)type;
                    Specific.LinkedObjectType = null;
                }
                else
                    Specific.LinkedObjectType = objectType;
            }
        }
    }
}
