/*
 * Writes the blank import workbook for the current localization to a chosen path. GetTemplate maps
 * Utils.Localization to one of the .xlsx files embedded in the assembly and reads that resource
 * fully into a byte array. Export then writes those bytes to a new file, replacing any existing
 * file at that path.
 */
using System;
using System.IO;
using System.Reflection;

namespace SeldaRix.Logic
{
    class ExcelTemplate
    {
        /// <summary>
        /// These are manifest resource names, so each must match an embedded file's name exactly,
        /// including the namespace prefix.
        /// </summary>
        const string TemplateResource_CH = "SeldaRix.Resources.Template_CH.xlsx";
        const string TemplateResource_DE = "SeldaRix.Resources.Template_DE.xlsx";
        const string TemplateResource_NL = "SeldaRix.Resources.Template_NL.xlsx";
        const string TemplateResource_BE = "SeldaRix.Resources.Template_BE.xlsx";
        const string TemplateResource_FR = "SeldaRix.Resources.Template_FR.xlsx";
        const string TemplateResource_US = "SeldaRix.Resources.Template_US.xlsx"; 
        const string TemplateResource_HU = "SeldaRix.Resources.Template_HU.xlsx";
        const string TemplateResource_BR = "SeldaRix.Resources.Template_BR.xlsx";
        const string TemplateResource_AU = "SeldaRix.Resources.Template_AU.xlsx";
        const string TemplateResource_AT = "SeldaRix.Resources.Template_AT.xlsx";
        const string TemplateResource_CY = "SeldaRix.Resources.Template_CY.xlsx";
        const string TemplateResource_IL = "SeldaRix.Resources.Template_IL.xlsx";
        const string TemplateResource_CN = "SeldaRix.Resources.Template_CN.xlsx";
        /// <summary>
        /// FileMode.Create overwrites an existing file at path; the whole template is held in
        /// memory before any byte is written.
        /// </summary>
        public void Export(string path) {
            byte[] template = GetTemplate();

            // Write the stream to disk
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(template);
                    bw.Close();
                }
            }

        }
        private byte[] GetTemplate()
        {
            byte[] rawBytes = null;
            string templateResource = string.Empty;

            // Codes are matched exactly, so a lowercase code falls to default. US, GB, ZA and SG
            // share the US workbook, and any code not listed throws with the translated message
            // followed by the code.
            switch (Utils.Localization)
            {
                case "CH":
                    templateResource = TemplateResource_CH;
                    break;
                case "DE":
                    templateResource = TemplateResource_DE;
                    break;
                case "NL":
                    templateResource = TemplateResource_NL;
                    break;
                case "BE":
                    templateResource = TemplateResource_BE;
                    break;
                case "FR":
                    templateResource = TemplateResource_FR;
                    break;
                case "US":
                case "GB":
                case "ZA":
                case "SG":
                    templateResource = TemplateResource_US;
                    break;
                case "HU":
                    templateResource = TemplateResource_HU;
                    break;
                case "BR":
                    templateResource = TemplateResource_BR;
                    break;
                case "AU":
                    templateResource = TemplateResource_AU;
                    break;
                case "CY":
                    templateResource = TemplateResource_CY;
                    break;
                case "IL":
                    templateResource = TemplateResource_IL;
                    break;
                case "AT":
                    templateResource = TemplateResource_AT;
                    break;
                case "CN":
                    templateResource = TemplateResource_CN;
                    break;
                default:
                    throw new Exception($"{Utils.Translate("Invalid localization")}: {Utils.Localization}");
            }

            Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null for an unknown name, and the BinaryReader
            // constructor then throws ArgumentNullException.
            using (Stream _imageStream = _assembly.GetManifestResourceStream(templateResource))
            {
                //Retrieve the bytes that make up the file
                using (BinaryReader br = new BinaryReader(_imageStream))
                {
                    // The stream's Length is cast to int and passed to ReadBytes, so the whole
                    // resource is read in one call.
                    rawBytes = br.ReadBytes((int)_imageStream.Length);
                    br.Close();
                }
                _imageStream.Close();
            }

            return rawBytes;
        }
    }
}
