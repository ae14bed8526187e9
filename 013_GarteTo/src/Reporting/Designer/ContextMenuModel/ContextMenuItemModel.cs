/*
 * A tree node that carries one context-menu entry: an image, an optional action, an info flag and
 * an attached user control. A node is built either from an action, whose name, tooltip and text
 * are copied onto it, or from an image and explicit strings.
 */
using System.Windows.Forms;
using System;
using System.Drawing;
namespace GarteTo.Reporting.Designer.ContextMenuModel
{
    class ContextMenuItemModel : TreeNode 
    {
         public ContextMenuItemModel()
            : base()
        {
        }
         /// <summary>
         /// The node's Name, ToolTipText and Text come from the action through the ActionMenuItem
         /// setter, so a null action leaves them at the TreeNode defaults.
         /// </summary>
         public ContextMenuItemModel(GarteTo.Reporting.Windows.Forms.Action action, Image img)
             : base()
         {
             this.ImageContextMenuItem = img;
             this.ActionMenuItem = action;
         }
         public ContextMenuItemModel(Image img, string Name, string ToolTipText, string Text)
             : base()
         {
             this.ImageContextMenuItem = img;
             this.Name = Name;
             this.ToolTipText = ToolTipText;
             this.Text = Text;
         }
        GarteTo.Reporting.Windows.Forms.Action actionMenuItem;
        bool isInfoItem;
        System.Windows.Forms.UserControl userControl;
        System.Drawing.Image imageContextMenuItem;
        public GarteTo.Reporting.Windows.Forms.Action ActionMenuItem
        {
            get
            {
                return actionMenuItem;
            }
            set
            {
                // A null action is stored without touching Name, ToolTipText or Text, so the node
                // keeps whatever they held before.
                actionMenuItem = value;
                if (value != null)
                {
                    this.Name = value.Name;
                    this.ToolTipText = value.ToolTip;
                    this.Text = value.Text;
                }
            }
        }
        public bool IsInfoItem
        {
            get { return this.isInfoItem; }
            set { this.isInfoItem = value; }
        }
        public System.Windows.Forms.UserControl UserControl
        {
            get { return this.userControl; }
            set { this.userControl = value; }
        }
        public Image ImageContextMenuItem
        {
            get { return imageContextMenuItem;}
            set { imageContextMenuItem = value; }
        }
    }
}
