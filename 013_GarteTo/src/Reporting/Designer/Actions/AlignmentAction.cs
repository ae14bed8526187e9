/*
 * Defines a designer action that aligns the current selection along one axis. The constructor
 * fixes an ArrangeService, an AlignAction and a Direction, and it builds the action name and
 * localized captions from that pair. It also hooks Execute, so running the action hands the
 * designer's selection to ArrangeService.ApplyAlignment. IsLegalAction lets callers test whether
 * every control in a collection is one of the listed types. Localize refreshes the captions with
 * the same keys the constructor used.
 */
using System;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
    /// <summary>
    /// Represents the align action. 
    /// </summary>
    internal class AlignmentAction : ReportAction
    {
        private ArrangeService service;
        private AlignAction alignAction;
        private Direction direction;
        private ReportDesigner designer;

        /// <summary>
        /// Matches the exact runtime type against AllowedTypes, so a subclass of a listed type is
        /// rejected unless it is listed itself.
        /// </summary>
        public override bool IsLegalControl(ReportControl rc)
        {
            foreach (Type type in AllowedTypes)
                if (rc.GetType() == type) return true;
            return false;
        }

        /// <summary>
        /// Combines IsLegalControl over the whole collection with &amp;=, so one unlisted control
        /// makes the result false and an empty collection yields true; the loop does not stop
        /// early.
        /// </summary>
        public bool IsLegalAction(ReportControlCollection rcCollection)
        {
            bool result = true;
            foreach (ReportControl rc in rcCollection)
                result &= IsLegalControl(rc);
            return result;
        }

        /// <summary>
        /// Returns an action name.
        /// </summary>
        /// <param name="direction">Horizontal or Vertical direction.</param>
        /// <param name="alignAction">AlignAction</param>
        private string GetAlignName(Direction direction, AlignAction alignAction)
        {
            // X maps Near, Center and Far to Left, Center and Right, and Y maps them to Top,
            // Middle and Bottom; any other combination falls through to the empty string, which
            // leaves the Name as just "Alignment".
            switch (direction)
            {
                case Direction.X:
                    switch (alignAction)
                    {
                        case AlignAction.Near: return "Left";
                        case AlignAction.Center: return "Center";
                        case AlignAction.Far: return "Right";
                    }
                    break;
                case Direction.Y:
                    switch (alignAction)
                    {
                        case AlignAction.Near: return "Top";
                        case AlignAction.Center: return "Middle";
                        case AlignAction.Far: return "Bottom";
                    }
                    break;
            }
            return "";
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so this list is filled even
        /// though it is declared after the methods that read it.
        /// </summary>
        private System.Type[] AllowedTypes = new Type[]{
            typeof(TextBox),
            typeof(AdvancedText),
            typeof(Picture),
            typeof(Shape),
            typeof(ZipCode),
            typeof(BarCode),
            typeof(RichText),
            typeof(WinFormsControl),
            typeof(ChartControl),
            typeof(Widget),
            typeof(PageHeader),
            typeof(DataBand),
            typeof(BandContainer),
            typeof(Header),
            typeof(Detail),
            typeof(GroupBand),
            typeof(SideBySide),
            typeof(SubReport),
            typeof(Content),
            typeof(Footer),
            typeof(PageFooter),
            typeof(PageOverlay),
            typeof(CrossBand),
            typeof(DOM.Olap.PivotTable),
            typeof(GroupHeader),
            typeof(GroupFooter),
        };
        
        public AlignmentAction(ArrangeService service, AlignAction alignAction, Direction direction, ReportDesigner designer)
        {
            IsGroupAction = true;
            IsTypeSpecific = false;
            this.service = service;
            this.alignAction = alignAction;
            this.direction = direction;
            this.designer = designer;
            // Example: Direction.Y with AlignAction.Far gives Name "BottomAlignment", and the Text
            // and ToolTip lookups use the keys "BottomAlignmentText" and "BottomAlignmentToolTip"
            // with "&Align Bottom" and "Align Bottom" passed as the English text.
            Name = GetAlignName(direction, alignAction) + "Alignment";
            Text = Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", Name + "Text", "&Align " + GetAlignName(direction, alignAction));
            ToolTip = Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", Name + "ToolTip", "Align " + GetAlignName(direction, alignAction));
            ShowTextInToolBar = false;
            Execute += Action_Execute;
        }

        public override void Action_Execute(object sender, EventArgs e)
        {
                // Reads the selection when the action runs rather than at construction, so the
                // action works on whatever is selected at that moment.
                service.ApplyAlignment(designer.Selection.Selection, alignAction, direction, designer);
        }

        public override void Localize()
        {
            Text = Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", Name + "Text", "&Align " + GetAlignName(direction, alignAction));
            ToolTip = Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", Name + "ToolTip", "Align " + GetAlignName(direction, alignAction));
        }
    }
}
