// Stand-in for the ERP client's UI API (SAPbouiCOM): the client's Main Menu window (form type 169, F_1). Its tree
// (matrix 6) lists the entries under Modules (43520) as they are when the user right-clicks it, one row each in
// tree order, every popup expanded: column 53 the entry's text, 51 selectable, 52 enabled, 54 "-1" on an open
// popup. The main window's date box 15 (Application.Forms.cs) is on the same form.
namespace SAPbouiCOM
{
    public partial class Application
    {
        /// <summary>The tree of the Main Menu window (matrix 6 of F_1) with its columns.</summary>
        private static void AddMainMenu(Form mainMenu)
        {
            Item tree = mainMenu.Items.Add("6", BoFormItemTypes.it_MATRIX);
            Matrix matrix = (Matrix)tree.Specific;
            foreach (string column in new[] { "51", "52", "53", "54" })
                matrix.Columns.Add(column, BoFormItemTypes.it_EDIT);
        }

        /// <summary>Fills the Main Menu's tree with the entries under Modules (before a right click on it).</summary>
        internal void FillMainMenu(Form mainMenu)
        {
            Item tree = mainMenu.Items.Find("6");
            if (tree == null || !menus.Exists("43520"))
                return;
            Matrix matrix = (Matrix)tree.Specific;
            matrix.Clear();
            AddMainMenuRows(matrix, menus.Item("43520").SubMenus);
        }

        private static void AddMainMenuRows(Matrix matrix, Menus entries)
        {
            foreach (MenuItem m in entries)
            {
                matrix.AddRow(1, -1);
                int row = matrix.RowCount - 1;
                Column.SetCellValue(matrix.Columns.Item("51").cells[row], "Y");
                Column.SetCellValue(matrix.Columns.Item("52").cells[row], m.Enabled ? "Y" : "N");
                Column.SetCellValue(matrix.Columns.Item("53").cells[row], (m.String ?? "").Replace("&", ""));
                Column.SetCellValue(matrix.Columns.Item("54").cells[row], m.Type == BoMenuType.mt_POPUP ? "-1" : "0");
                AddMainMenuRows(matrix, m.SubMenus);
            }
        }
    }
}
