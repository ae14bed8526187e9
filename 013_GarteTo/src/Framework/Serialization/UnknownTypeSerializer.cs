/*
 * Serializes values whose declared type does not fix the runtime type by handing off to the
 * serializer registered for the actual type. On reading, the concrete type comes from a "type"
 * attribute. Attribute-mode serializers are then fed the "value" attribute, and element-mode
 * serializers read the element themselves. Writing mirrors this but emits only the value, and no
 * type attribute.
 */
using System;
using System.Xml;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Serialization
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class UnknownTypeSerializer : XSerializer
    {
        /// <summary>
        /// Creates instance of type described in XML-element.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="reader">XmlReader.</param>
        /// <param name="type">Type of target object.</param>
        /// <param name="manager">XSerializationManager.</param>
        public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
        {
            // The concrete type name must be in the element's "type" attribute; an unresolvable or
            // absent name raises the unknown-type error.
            Type unknowType = TypeUtilities.FindType(reader.GetAttribute("type"));
            if (unknowType == null)
            {
                throw FrameworkExceptionBuilder.UnknowType();
            }
            MetaType metaType = XSerializationManager.GetMetaType(unknowType);
            XSerializer serializer = XSerializationManager.GetSerializer(unknowType);
            // The concrete type's serializer decides the form: attribute mode reads the "value"
            // attribute through the type's converter, and otherwise the element is handed over
            // as-is.
            if (serializer.GetSerializeMode() == XSerializeMode.Attribute)
            {
                target = serializer.DeserializeFromAttribute(reader.GetAttribute("value"),
                                                             metaType.Converter);
            }
            else
            {
                serializer.Deserialize(ref target, reader, unknowType, manager);
            }
        }

        /// <summary>
        /// Writes target object to XML-writer.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="writer">XmlWriter.</param>
        /// <param name="manager">XSerializationManager.</param>
        public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
        {
            // Serializer and converter are chosen by the runtime type of target, so target must
            // not be null.
            XSerializer serializer = XSerializationManager.GetSerializer(target.GetType());
            MetaType metaType = XSerializationManager.GetMetaType(target.GetType());

            // Only the value is written here; the "type" attribute that Deserialize reads is not
            // written by this method.
            if (serializer.GetSerializeMode() == XSerializeMode.Attribute)
            {
                writer.WriteAttributeString("value", serializer.SerializeToAttribute(target, metaType.Converter));
            }
            else
            {
                serializer.Serialize(target, writer, manager);
            }
        }

        /// <summary>
        /// Gets XSerializeMode of serializer.
        /// </summary>
        /// <returns>XSerializeMode.Element always.</returns>
        public override XSerializeMode GetSerializeMode()
        {
            return XSerializeMode.Element;
        }
    }
}
