using System.Xml;

namespace SwissAddonFramework.Utils
{
    /// <summary>
    /// Fits a client form definition to the client's font: positions and sizes are scaled by the
    /// client's font height against the default height of 10.
    /// </summary>
    public static class UIScaling
    {
        public static XmlNode ResizeForm(XmlDocument doc)
        {
            double factor = B1Connector.GetB1Connector().Application.FontHeight / 10.0;
            if (factor != 1.0)
            {
                foreach (XmlAttribute a in doc.SelectNodes("//@left|//@top|//@width|//@height|//@client_width|//@client_height"))
                {
                    int value;
                    if (int.TryParse(a.Value, out value))
                        a.Value = ((int)(value * factor)).ToString();
                }
            }
            return doc;
        }
    }
}
