/*
 * Stores a byte array as Base64 text inside an XML element and reads it back.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;

namespace GarteTo.Framework.Serialization
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ByteArraySerializer : XSerializer
    {
        public override XSerializeMode GetSerializeMode()
        {
            return XSerializeMode.Element;
        }

        public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
        {
            // A self-closing element has no content to read, so it maps to an empty array rather
            // than null.
            if (reader.IsEmptyElement)
            {
                target = new byte[0];
                return;
            }
            // Moves from the start tag into its content so ReadString returns the Base64 text.
            reader.Read();
            string stringImage = reader.ReadString();
            target = Convert.FromBase64String(stringImage);
        }

        public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
        {
            byte[] array = (byte[])target;
            // Writes the bytes as Base64 content of the element the caller has already opened.
            writer.WriteBase64(array, 0, array.Length); 
        } 
    }

    
}
