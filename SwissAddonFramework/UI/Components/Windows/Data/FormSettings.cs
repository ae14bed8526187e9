using System.Drawing;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace SwissAddonFramework.UI.Components.Windows.Data
{
    using Rectangle = System.Drawing.Rectangle;

    [Tablename("COR_COR_FS")]
    public class FormSettings : DTOUserTable
    {
        protected string formtype;
        protected int userid;
        protected int left;
        protected int top;
        protected int width;
        protected int height;

        [Description("Formtype")]
        [Size(64)]
        [ToPersist]
        public string FormType { get { return formtype; } set { formtype = value; } }

        [Size(4)]
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        public int UserId { get { return userid; } set { userid = value; } }

        [Size(4)]
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        public int Left { get { return left; } set { left = value; } }

        [Size(4)]
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        public int Top { get { return top; } set { top = value; } }

        [Size(4)]
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        public int Width { get { return width; } set { width = value; } }

        [Size(4)]
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        public int Height { get { return height; } set { height = value; } }

        public Rectangle Dimension { get { return new Rectangle(left, top, width, height); } set { left = value.Left; top = value.Top; width = value.Width; height = value.Height; }}
    }
}
