/*
 * Lets a property grid pick an XML file path through an open-file dialog, and accepts the chosen
 * path only if the whole file can be read as XML. GetEditStyle asks for a modal editor whenever
 * there is an instance to edit. EditValue then shows the dialog, test-reads the file, and returns
 * the new path, an empty string on a read error, or the unchanged value.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using GarteTo.Framework.Localization;
using System.IO;

namespace GarteTo.Reporting.Data.Design
{
    [GarteTo.Framework.ExcludeDocumentation]
    /// <summary>
    /// XmlFileEditor. Embedded in PropertyGrid as property editor. 
    /// </summary>
    internal class XmlFileEditor : UITypeEditor
    {
        /// <summary>
        /// Fetched from the provider on each EditValue call; when the provider gives none, no
        /// dialog is shown.
        /// </summary>
        private IWindowsFormsEditorService edSvc;

        /// <inheritdoc/>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        /// <inheritdoc/>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    using (OpenFileDialog dialog = new OpenFileDialog())
                    {
                        // The dialog accepts the name of a file that does not exist, so the read
                        // below is what rejects it.
                        dialog.CheckFileExists = false;
                        dialog.DefaultExt = "xml";
                        dialog.FilterIndex = 1;
                        dialog.Filter = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "XmlFileFilter", 
                            "Xml files(*.xml)|*.xml|All files(*.*)|*.*");
                        dialog.Title = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "OpenXmlFile",
                            "Open Xml File");
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                XmlTextReader r = new XmlTextReader(dialog.FileName);
                                // With no resolver, external references such as a DTD are not
                                // fetched while the file is read.
                                r.XmlResolver = null;
                                r.Read();
                                // Reading every node to the end makes any XML syntax error surface
                                // as an exception here.
                                while (r.Read())
                                    r.MoveToElement();
                                r.Close();
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message, e.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // An unreadable file clears the property instead of keeping the
                                // old path.
                                return "";
                            }

                            return dialog.FileName;
                        }
                    }
                }
            }

            // Reached on cancel, or when there is no context, instance, provider or editor
            // service, so the property keeps its value.
            return value;
        }
    }
}
