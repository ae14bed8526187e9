namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// A picture; Value is the path of the image file.
    /// </summary>
    public class PictureBox : Item
    {
        private PictureBox(string uniqueID) : base(uniqueID)
        {
        }

        public static PictureBox CreateNew(string uniqueID)
        {
            return new PictureBox(uniqueID);
        }

        public static PictureBox GetFromUID(Form form, string uniqueID)
        {
            return FromForm(form, uniqueID, new PictureBox(uniqueID));
        }

        internal override SAPbouiCOM.BoFormItemTypes SapType { get { return SAPbouiCOM.BoFormItemTypes.it_PICTURE; } }

        protected override string SpecificValue
        {
            get { return ((SAPbouiCOM.PictureBox)item.Specific).Picture; }
            set { ((SAPbouiCOM.PictureBox)item.Specific).Picture = value; }
        }
    }
}
