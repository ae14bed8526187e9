using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace SwissAddonFramework.UI.Components.Windows.Data
{
    /// <summary>Position and size of a user's .NET form (table COR_COR_FS).</summary>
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
    }
}
