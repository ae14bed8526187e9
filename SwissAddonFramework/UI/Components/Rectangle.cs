namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A rectangle drawn around other items; its UniqueID is set after CreateNew.
    /// </summary>
    public class Rectangle : Item
    {
        private Rectangle(string uniqueID) : base(uniqueID)
        {
        }

        public static Rectangle CreateNew()
        {
            return new Rectangle(null);
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_RECTANGLE; } }
    }
}
