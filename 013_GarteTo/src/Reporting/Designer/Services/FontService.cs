/*
 * Toggles the bold, italic or underline style of the Font property across the selected elements of
 * a report designer. Each method reads the merged value of one style flag over the selection, with
 * Off passed as the default, and inverts it. It then writes the result back through
 * SetSelectionPropertyValue with a delegate that builds the new font for each element. The three
 * methods differ only in which FontDescriptor flag they read and set.
 */
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using CM = GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Designer.Services
{
    /// <summary>
    /// Service to change "Bold" property
    /// </summary>
    internal class FontService
	{
        /// <summary>
        /// Changes the "Bold" property of the wizard's element.
        /// </summary>
        public void BoldChange(ReportDesigner designer)
        {
            // Asks the designer for the combined value of the Bold sub-property of Font across the
            // selection, with Off passed as the default.
            ReportDesigner.MergablePropertyValue mpv =
                designer.GetSelectionMergablePropertyValue(
                (FontStyleMode)FontStyleMode.Off,
                "Font",
                typeof(FontDescriptor),
                "Bold",
                typeof(FontStyleMode));
            FontStyleMode fsm = (FontStyleMode)mpv.Value;
            // Only On turns into Off; Off or any other merged value turns into On, so a merged
            // value of Off makes every selected font bold.
            fsm = (fsm == FontStyleMode.On)
                      ? FontStyleMode.Off
                      : FontStyleMode.On;
            // When the merge is empty, nothing is written and the call has no effect.
            if (!mpv.IsEmpty)
                designer.SetSelectionPropertyValue
                    ("Font", typeof(FontDescriptor),
                    delegate(object oldValue, object newValue)
                    {
                        // Elements whose Bold flag already equals the target keep their existing
                        // descriptor. The others get a new FontDescriptor built from the old one,
                        // leaving the old object unmodified.
                        if (((FontDescriptor)oldValue).Bold !=
                            (FontStyleMode)newValue)
                        {
                            FontDescriptor fs =
                                new FontDescriptor((FontDescriptor)oldValue);
                            fs.Bold = (FontStyleMode)newValue;
                            return fs;
                        }
                        return oldValue;
                    },
                    fsm);
        }

        /// <summary>
        /// Changes the "Italic" property of the wizard's element.
        /// </summary>
        public void ItalicChange(ReportDesigner designer)
        {
            ReportDesigner.MergablePropertyValue mpv =
                designer.GetSelectionMergablePropertyValue(
                (FontStyleMode)FontStyleMode.Off,
                "Font",
                typeof(FontDescriptor),
                "Italic",
                typeof(FontStyleMode));

            FontStyleMode fsm = (FontStyleMode)mpv.Value;
            // Same toggle as for Bold: On becomes Off, and every other value becomes On.
            fsm = (fsm == FontStyleMode.On)
                ? FontStyleMode.Off
                : FontStyleMode.On;
            if (!mpv.IsEmpty)
                designer.SetSelectionPropertyValue
                    ("Font", typeof(FontDescriptor),
                    delegate(object oldValue, object newValue)
                    {
                        // Only fonts whose Italic flag differs from the target are replaced with a
                        // new descriptor.
                        if (((FontDescriptor)oldValue).Italic !=
                            (FontStyleMode)newValue)
                        {
                            FontDescriptor fs =
                                new FontDescriptor((FontDescriptor)oldValue);
                            fs.Italic = (FontStyleMode)newValue;
                            return fs;
                        }
                        return oldValue;
                    },
                        fsm);
        }

        /// <summary>
        /// Changes the "Underline" property of the wizard's element.
        /// </summary>
        public void UnderlineChange(ReportDesigner designer)
        {
            ReportDesigner.MergablePropertyValue mpv =
                designer.GetSelectionMergablePropertyValue(
                (FontStyleMode)FontStyleMode.Off,
                "Font",
                typeof(FontDescriptor),
                "Underline",
                typeof(FontStyleMode));
            FontStyleMode fsm = (FontStyleMode)mpv.Value;
            // Underline follows the same rule: On becomes Off, and any other value becomes On.
            fsm = (fsm == FontStyleMode.On)
                ? FontStyleMode.Off
                : FontStyleMode.On;
            if (!mpv.IsEmpty)
                designer.SetSelectionPropertyValue
                    ("Font", typeof(FontDescriptor),
                    delegate(object oldValue, object newValue)
                    {
                        if (((FontDescriptor)oldValue).Underline !=
                            (FontStyleMode)newValue)
                        {
                            FontDescriptor fs =
                                new FontDescriptor((FontDescriptor)oldValue);
                            fs.Underline = (FontStyleMode)newValue;
                            return fs;
                        }
                        // Returning the old value unchanged covers elements already at the target
                        // underline state.
                        return oldValue;
                    },
                        fsm);
        }
	}
}
