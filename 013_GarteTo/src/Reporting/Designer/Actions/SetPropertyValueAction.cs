/*
 * Provides an action that sets one property of the selected report controls to a fixed value. The
 * constructor stores the value, the property's name and type, a value-producing delegate and the
 * allowed control types. It also builds localized menu text showing the value, or a none label
 * when the value is null. Running the action passes all of these to the property assigner service
 * for the current selection, and Localize rebuilds the same text after a language change.
 * IsLegalControl allows every control when the type list is empty; otherwise only controls whose
 * exact type is listed.
 */
using System;
using System.Windows.Forms;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
    internal class SetPropertyValueAction : ReportAction
    {
        #region Private elements and event handlers

        protected PropertyAssignerService service;
        private string propertyName;
        protected Type propertyType;
        protected ReportDesigner designer;
        protected Type[] allowedTypes;
        private object newValue;
        /// <summary>
        /// Handed to the assigner service together with newValue when the action runs; this class
        /// never calls it.
        /// </summary>
        private ReportDesigner.GetNewValueMethod method;

        #endregion

        #region Constructors

        /// <inheritdoc/>
        public SetPropertyValueAction(PropertyAssignerService service, string text, string tooltip, string name,
                                      object newValue, ReportDesigner.GetNewValueMethod method,
                                      string propertyName, Type propertyType, Type[] allowedTypes, ReportDesigner designer)
        {
            this.service = service;
            this.method = method;
            this.propertyName = propertyName;
            this.newValue = newValue;
            this.propertyType = propertyType;
            this.designer = designer;
            this.allowedTypes = allowedTypes;
            this.Name = name;

            string localizedDisplayPropertyName = Language.CurrentLanguage.GetString("Common.Properties", propertyName, propertyName);
            // A null value has no text of its own, so a fixed none label is shown for it; any
            // other value is shown by its ToString result.
            if (newValue != null)
            {
                Text = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyText", "{0}"), newValue.ToString());
                ToolTip = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyToolTip", "Set {0} value to {1}", localizedDisplayPropertyName, newValue.ToString()));
            }
            else
            {
                Text = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyText", "{0}"), "[None]");
                ToolTip = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyToolTip", "Set {0} value to {1}", localizedDisplayPropertyName, "[None]"));
            }
            // Text is hidden in the toolbar, there is no keyboard shortcut, and IsTypeSpecific is
            // cleared.
            ShowTextInToolBar = false;
            Shortcut = Shortcut.None;
            Execute += Action_Execute;
            IsTypeSpecific = false;
            this.designer = designer;
            this.service = service;

        }

        #endregion

        #region Internal methods

        /// <inheritdoc/>
        public override bool IsLegalControl(ReportControl rc)
        {
            // Matching compares exact runtime types, so controls derived from a listed type are
            // excluded.
            if (allowedTypes.Length == 0)
                return true;
            foreach (Type t in allowedTypes)
                if (t == rc.GetType())
                    return true;
            return false;
        }

        /// <inheritdoc/>
        public override void Action_Execute(object sender, EventArgs e)
        {
            // Every run sends the same stored value; the service applies it to the designer's
            // selection using the stored property type and delegate.
            service.SetSelectionPropertyValue(propertyName, propertyType, method, designer, newValue);
        }

        /// <inheritdoc/>
        public override void Localize()
        {
            // Repeats the constructor's text building so Text and ToolTip follow the current
            // language.
            string localizedDisplayPropertyName = Language.CurrentLanguage.GetString("Common.Properties", propertyName, propertyName);
            if (newValue != null)
            {
                Text = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyText", "{0}"), newValue.ToString());
                ToolTip = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyToolTip", "Set {0} value to {1}", localizedDisplayPropertyName, newValue.ToString()));
            }
            else
            {
                Text = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyText", "{0}"), "[None]");
                ToolTip = string.Format(Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "SetPropertyToolTip", "Set {0} value to {1}", localizedDisplayPropertyName, "[None]"));
            }
        }

        #endregion
    }
}
