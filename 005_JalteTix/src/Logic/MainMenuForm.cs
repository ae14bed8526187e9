/*
 * Finds the menu UID that matches a row of the main menu form's matrix. The row's caption is
 * searched among the Type '2' entries of the application's menu XML. When several entries share
 * that caption, the matrix is scanned to see which entry's parent is shown expanded, and a fixed
 * parent UID is the fallback. One shared instance is created on first use of Instance.
 */
using System;
using System.Linq;
using SwissAddonFramework.UI.Components;
using System.Xml;

namespace JalteTix.Logic
{
    internal class MainMenuForm
    {
        private static MainMenuForm instance;
        /// <summary>
        /// The instance is built on the first read, and the private constructor leaves this as the
        /// only way to get one.
        /// </summary>
        public static MainMenuForm Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MainMenuForm();
                }
                return instance;
            }
        }
        
        private MainMenuForm()
        {

        }

        /// <summary>
        /// Searches for a main menu entry and returns its ID.
        /// </summary>
        public string GetPopupMenuItemUID(Form mainMenuForm, string column, int row)
        {
            string uidExpPopupMenuItem = string.Empty;

            // Matrix "6" of the passed form supplies the caption at the given column and row, and
            // that caption drives the XPath search.
            Matrix matrix = Matrix.GetFromUID(mainMenuForm, "6");
            string itemDescription = matrix.GetValue(column, row);

            XmlDocument xdoc = new XmlDocument();
            // Removing the escaped ampersand turns a caption such as "&amp;Sales" into "Sales".
            // This matches the matrix text, which shows no mnemonic marker.
            string userMenu = Menu.MainMenu.GetAsXml().Replace("&amp;","");
            xdoc.LoadXml(userMenu);

            // Quoting through ToXPathLiteral keeps the expression valid when a caption contains
            // quotes.
            string xpath = string.Format("//Menu[@String={0} and @Type='2']", ToXPathLiteral(itemDescription));
            XmlNodeList xnodes = xdoc.SelectNodes(xpath);
            if (xnodes != null)
            {
                // A single match is returned directly. No match leaves the result empty.
                if (xnodes.Count == 1)
                {
                    uidExpPopupMenuItem = xnodes[0].Attributes["UniqueID"].Value.Trim();
                }
                else if (xnodes.Count > 1)
                {
                    // When captions are shared, the parent decides: the first entry whose parent
                    // shows as expanded in the matrix is taken.
                    foreach (XmlNode menuNode in xnodes)
                    {
                        string uidExp = menuNode.Attributes["FatherUID"].Value.Trim();
                        bool isMenuPointExpanded = IsMenuPointExpanded(matrix, uidExp);
                        if (isMenuPointExpanded)
                        {
                            uidExpPopupMenuItem = menuNode.Attributes["UniqueID"].Value.Trim();
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(uidExpPopupMenuItem))
                    {
                        // If no parent is expanded, the entry under parent 43520 is used. If there
                        // is none, an empty string is returned.
                        foreach (XmlNode menuNode in xnodes)
                        {
                            string uidExp = menuNode.Attributes["FatherUID"].Value.Trim();
                            if (uidExp == "43520")
                            {
                                uidExpPopupMenuItem = menuNode.Attributes["UniqueID"].Value.Trim();
                                break;
                            }
                        }
                    }
                }
            }
            
            return uidExpPopupMenuItem;
        }

        private static string ToXPathLiteral(string value)
        {
            value = value ?? string.Empty;
            // "O'Brien" has no double quote, so it is wrapped in double quotes. A value with both
            // kinds, such as a'b"c, becomes concat('a',"'",'b"c').
            if (!value.Contains("'")) return "'" + value + "'";
            if (!value.Contains("\"")) return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Checks from the assigned menu point if the element is expanded or not.
        /// </summary>
        private bool IsMenuPointExpanded(Matrix mainMenuMatrix, string menuUID)
        {
            bool flag = false;

            MenuItem menuItem = MenuItem.GetFromUID(menuUID);
            // Ampersands are removed from the parent's caption so it can equal the matrix text.
            string itemDescription = menuItem.Value.Replace("&", string.Empty);

            // VisualCount limits the scan to the rows the matrix currently shows.
            for (int rowIndex = 0; rowIndex < mainMenuMatrix.Rows.VisualCount; rowIndex++)
            {
                string name = mainMenuMatrix.GetValue("53", rowIndex);
                string expanded = mainMenuMatrix.GetValue("54", rowIndex);
                string selectable = mainMenuMatrix.GetValue("51", rowIndex);
                string enabled = mainMenuMatrix.GetValue("52", rowIndex);

                // A row counts only if its caption matches, column "54" holds "-1", and columns
                // "51" and "52" both hold "Y". The first such row ends the scan.
                if (name == itemDescription && expanded == "-1" && selectable == "Y" && enabled == "Y")
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }
    }
}
