/*
 * Writes an IList as a sequence of Item child elements and reads them back into an existing list.
 * Each Item element records the item's runtime type name and an object ID from the manager. The
 * item's own content is written and read by the serializer that XSerializationManager returns for
 * that type. On reading, the stored ID is registered again for the newly created object.
 */
using System;
using System.Xml;
using System.Collections;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Serialization
{
	/// <summary>
	/// Serializer for collection.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CollectionSerializer : XSerializer
	{

		#region XSerializer Members

		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}
	

		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			IList list = target as IList;

			if (list == null)
			{
				throw ExceptionBuilder.ArgumentMustImplementInterface("target", typeof(IList));
			}

			foreach (object obj in list)
			{
				writer.WriteStartElement("Item");
				// Each item must be non-null, since its runtime type name is written; the full
				// name is what FindType resolves when reading.
				writer.WriteAttributeString("type", obj.GetType().FullName);
				writer.WriteAttributeString("id", manager.GetObjectID(obj).ToString());
				
				XSerializationManager.GetSerializer(obj.GetType()).Serialize(obj, writer, manager);

				writer.WriteEndElement();
			}
		}

		public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			IList list = target as IList;

			if (list == null)
			{
				throw ExceptionBuilder.ArgumentMustImplementInterface("target", typeof(IList));
			}

			reader.MoveToElement();

			// An empty collection element leaves the target list unchanged.
			if (reader.IsEmptyElement)
				return;
			
			
			// The loop stops at the first end tag it reads and treats it as the collection's own,
			// so each item serializer must read through its item's content.
			while(reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;

				if (reader.NodeType == XmlNodeType.Element)
				{
					Type objType = TypeUtilities.FindType(reader.GetAttribute("type"));
					string id = reader.GetAttribute("id");
					object value = null;

					// Each item is created by its type's serializer from a null value, then
					// appended in document order.
					XSerializationManager.GetSerializer(objType).Deserialize(ref value, reader, objType, manager);
					list.Add(value);
				
					// A missing or empty id attribute skips registration; a non-numeric one makes
					// int.Parse throw.
					if (id != null && id != String.Empty)
					{
						int objID = int.Parse(id);
						manager.RegisterObjectID(value, objID);
					}
				}

			}
		}

		#endregion
	}
}
