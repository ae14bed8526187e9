/*
 * Adds to the ribbon designer form a static flag that starts true and a private enumeration of
 * three resize choices: same width, same height or same size.
 */
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.ComponentModel;

using System.Web;

using System.Resources;

using GarteTo.Reporting.Components;
using GarteTo.Reporting.Export.Rtf;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Export.Pdf;
using GarteTo.Reporting.Export.Excel;

using ComponentFactory.Krypton.Docking;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Ribbon;

using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI
{
   public partial class RibbonDesignerForm : KryptonForm, IDesignerTool
   {
      /// <summary>
      /// Being static, one value is shared by every instance of this form.
      /// </summary>
      static bool againShow = true;

      /// <summary>
      /// The explicit values 0 to 2 fix each member's integer, so a cast number maps to the same
      /// choice.
      /// </summary>
      private enum ResizeMode
      {
         SameWidth = 0,
         SameHeight = 1,
         SameSize = 2,
      }
   }
}
