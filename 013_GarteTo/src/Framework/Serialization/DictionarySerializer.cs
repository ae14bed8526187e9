/*
 * Writes an IDictionary as a sequence of DictItem child elements and reads it back. Each entry
 * stores the full type names of its key and value plus their attribute-form text. Both types must
 * therefore have serializers that work in attribute mode; element-mode serializers are rejected.
 * Deserialize resolves the types by name, rebuilds the key and value with each type's serializer
 * and converter, and adds them to the dictionary it is given.
 */
using System;
using System.Xml;
using System.Collections;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Serialization
{
	/// <summary>
	/// Serializer for IDictionary objects.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DictionarySerializer: XSerializer
	{
		private const string msgSerializerMode = "Dictionary key and value serializers must have mode XSerializeMode.Attribute"; 
		private const string keyTypeAttributeName = "keytype";      //	Attribute name for key type.
		private const string keyValueAttributeName = "keyvalue";    //	Attribute name for key value.
		private const string valueTypeAttributeName = "valuetype";  //	Attribute name for value type.
		private const string valueValueAttributeName = "valuevalue";	//	Attribute name for value value.

		/// <summary>
		/// Element mode, because entries are written as child elements rather than as a single
		/// attribute.
		/// </summary>
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}

		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			IDictionary collection = target as IDictionary;
			if (collection == null)
				throw ExceptionBuilder.ArgumentMustImplementInterface("target", typeof(IDictionary));

			// Entries are written in the order the dictionary's Keys enumeration returns them. The
			// value's type is taken from the runtime object, so each value must be non-null.
			foreach(object valueKey in collection.Keys)
			{
				object valueItem = collection[valueKey];

				writer.WriteStartElement("DictItem");

				Type typeKey = valueKey.GetType();
				// The runtime type is recorded, not the declared one, so reading back can
				// recreate, for example, an int key stored as object.
				writer.WriteAttributeString(keyTypeAttributeName, typeKey.FullName);

				XSerializer serializerKey = XSerializationManager.GetSerializer(typeKey);
				// The key's text goes into a single attribute, so a serializer that needs child
				// elements cannot be used.
				if (serializerKey.GetSerializeMode() == XSerializeMode.Element)
					throw new NotImplementedException(msgSerializerMode);

				writer.WriteAttributeString(keyValueAttributeName, serializerKey.SerializeToAttribute(valueKey, 
							XSerializationManager.GetMetaType(typeKey).Converter));
				

				Type typeItem = valueItem.GetType();
				writer.WriteAttributeString(valueTypeAttributeName, typeItem.FullName);
				XSerializer serializerItem = XSerializationManager.GetSerializer(typeItem);
				if (serializerItem.GetSerializeMode() == XSerializeMode.Element)
					throw new NotImplementedException(msgSerializerMode);

				writer.WriteAttributeString(valueValueAttributeName, serializerItem.SerializeToAttribute(valueItem, 
					XSerializationManager.GetMetaType(typeItem).Converter));

				writer.WriteEndElement();
			}			
		}

		public override void Deserialize(ref object target, XmlReader reader, Type type, 
			XSerializationManager manager)
		{
			IDictionary collection = target as IDictionary;
			if (collection == null)
				throw ExceptionBuilder.ArgumentMustImplementInterface("target", typeof(IDictionary));

			// Moves back to the containing element after any attribute reads, so IsEmptyElement
			// refers to that element. An empty element leaves the dictionary unchanged.
			reader.MoveToElement();
			if(reader.IsEmptyElement) return;
            
			// Reads child nodes until the container's end tag. Text, whitespace and other
			// non-element nodes are skipped.
			while(reader.Read())
			{
				//	Выходим, если закрывающий тэг.
				if (reader.NodeType == XmlNodeType.EndElement) break;
				
				if (reader.NodeType != XmlNodeType.Element) continue;

				// A missing or unresolvable type name raises an unknown-type error before any
				// value is read.
				Type typeKey = TypeUtilities.FindType(reader.GetAttribute(keyTypeAttributeName));
				if(typeKey == null) throw FrameworkExceptionBuilder.UnknowType();
				XSerializer serializerKey = XSerializationManager.GetSerializer(typeKey);
				if (serializerKey.GetSerializeMode() == XSerializeMode.Element)
					throw new NotImplementedException(msgSerializerMode);
				object valueKey = serializerKey.DeserializeFromAttribute(reader.GetAttribute(keyValueAttributeName), 
					XSerializationManager.GetMetaType(typeKey).Converter);
				
				Type typeItem = TypeUtilities.FindType(reader.GetAttribute(valueTypeAttributeName));
				if (typeItem == null) throw FrameworkExceptionBuilder.UnknowType();
				XSerializer serializerItem = XSerializationManager.GetSerializer(typeItem);
				if (serializerItem.GetSerializeMode() == XSerializeMode.Element)
					throw new NotImplementedException(msgSerializerMode);
				object valueItem = serializerItem.DeserializeFromAttribute(reader.GetAttribute(valueValueAttributeName), 
					XSerializationManager.GetMetaType(typeItem).Converter);

				// Uses IDictionary.Add, so a key already in the target, or repeated in the XML,
				// throws instead of overwriting.
				collection.Add(valueKey, valueItem);
			}
		}
	}
}
