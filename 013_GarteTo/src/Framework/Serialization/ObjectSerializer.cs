/*
 * Reads and writes an object as an XML element made of its MetaProperty set. Deserialize builds
 * the instance with its parameterless constructor, brackets all property assignment with BeginInit
 * and EndInit when supported, then applies attributes and child elements. Child elements are
 * handled by recursing through XSerializationManager.GetSerializer. Object references are resolved
 * by id through the manager, or queued as pending when the target has not been read yet. Serialize
 * writes every attribute in a first pass and every child element in a second, because an XmlWriter
 * only accepts attributes before element content.
 */
namespace GarteTo.Framework.Serialization
{
	using System;
	using System.Xml;

	/// <include file='docs.xml' path='docs/assembly[@name="GarteTo.Framework"]/member[@name="T:GarteTo.Framework.Serialization.ObjectSerializer"]/*' />
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
    public class ObjectSerializer : XSerializer
	{
		private const string typeAttributeName = "type";

		public override void Deserialize(ref object target, System.Xml.XmlReader reader, Type type, XSerializationManager manager)
		{
			// A type without a public parameterless constructor is rejected before creation is
			// attempted.
			if (type.GetConstructor(Type.EmptyTypes) == null)
				throw new SerializationException(null, type, null, null, "Constructor not found");

			object res = null;
			try
			{
				res = Activator.CreateInstance(type);
			}
			catch(Exception e)
			{
				throw new SerializationException(null, type, null, null, "Object creation failed", e);
			}

			// Initialization is opened before any property is set and closed only after all
			// attributes and children have been applied.
			System.ComponentModel.ISupportInitialize isi = res as System.ComponentModel.ISupportInitialize;
			if (isi != null)
			{
				isi.BeginInit();
			}
			
			System.Collections.Hashtable properties = XSerializationManager.GetProperties(res);
			while (reader.MoveToNextAttribute())
			{
				// The type and id attributes describe the element itself, being written by the
				// parent's Serialize, so they are not looked up as properties; attribute names
				// with no matching property are ignored.
				if (reader.Name != typeAttributeName && reader.Name != "id")
				{
					MetaProperty prop = (MetaProperty)properties[reader.Name];
					if (prop != null)
					{
                        // In Embedding mode the attribute text is converted by the property type's
                        // serializer using the property's Converter. Otherwise the text is an
                        // object id, and int.Parse throws on non-numeric text.
                        if (prop.ReferenceMode == ReferencePersistMode.Embedding)
                        {
                            // read attribute value
                            prop.SetValue(
                                res,
                                XSerializationManager.GetSerializer(prop.PropertyInfo.PropertyType, prop).DeserializeFromAttribute(reader.Value, prop.Converter));
                        }
                        else
                        {
                            // object reference
                            int objectID = int.Parse(reader.Value);
                            // A referenced object already registered is assigned at once, and only
                            // to writable properties. Otherwise the manager records a pending
                            // reference, to be resolved when that id is registered later.
                            object refObject = manager.GetObjectByID(objectID);
                            if (refObject != null)
                            {
                                if (prop.PropertyInfo.CanWrite)
                                {
                                    prop.SetValue(res, refObject);
                                }
                            }
                            else
                            {
                                manager.AddPendingReference(res, prop, objectID);
                            }
                        }
					}
				}
			}
			// Returns from the attribute walk to the element node so that IsEmptyElement and Read
			// act on the element.
			reader.MoveToElement();

			// empty tag is signed with attribute /, so not processing it
			if (!reader.IsEmptyElement)
			{
				// Reads direct children until this element's end tag. Each nested child's content
				// is consumed by its own Deserialize call, which stops at that child's end tag.
				while (reader.Read())
				{
					// leave if closing tag
					if (reader.NodeType == XmlNodeType.EndElement)
						break;

					if (reader.NodeType == XmlNodeType.Element)
					{
						string elementName = reader.Name;
						MetaProperty prop = (MetaProperty)properties[elementName];

						// process known properties, others elements are skipped
						if (prop != null)
						{
							// A writable property takes its concrete type from the required type
							// attribute; a read-only one uses its declared type.
							bool readWrite = prop.PropertyInfo.CanWrite;
							Type elementType = null;
							string elementTypeStringOriginal = null;
							if (readWrite)
							{
								// check element type attribute
								elementTypeStringOriginal = reader.GetAttribute(typeAttributeName);
								if (elementTypeStringOriginal == null || elementTypeStringOriginal.Length == 0)
								{
									throw new SerializationException(res, type, elementName, null, "Element property type attribute not found");
								}
								elementType = GarteTo.Framework.Utilities.TypeUtilities.FindType(elementTypeStringOriginal);
							}
							else
							{
								elementType = prop.PropertyInfo.PropertyType;
							}
							// check type is original
							if (elementType == null)
							{
								throw new SerializationException(res, type, elementName, elementTypeStringOriginal, "Element property type not found");
							}
							// element type must fit the property it is assigned to
							if (!prop.PropertyInfo.PropertyType.IsAssignableFrom(elementType))
							{
								throw new SerializationException(res, type, elementName, elementTypeStringOriginal, "Element property type mismatch");
							}

							// The id is read before the child serializer moves the reader past
							// this element.
							string objectIDStr = reader.GetAttribute("id");
							// The current value is passed by ref so that a child serializer can
							// fill it in; ObjectSerializer itself always replaces it with a new
							// instance.
							object elementValue = prop.GetValue(res);
							XSerializationManager.GetSerializer(elementType, prop).Deserialize(
								ref elementValue,
								reader,
								elementType,
								manager);
							if (prop.PropertyInfo.CanWrite)
							{
								prop.SetValue(res, elementValue);
							}
							if (objectIDStr != null && objectIDStr.Length != 0)
							{
								int objectID = int.Parse(objectIDStr);
								// Registered after the child is fully read, so that later
								// references to this id resolve directly, while earlier ones were
								// queued as pending.
								manager.RegisterObjectID(elementValue, objectID);
							}
						}
						else if (!reader.IsEmptyElement)
						{
							// An unknown non-empty element is skipped by reading up to the end tag
							// at its own depth, which also skips its nested content.
							int unknownDepth = reader.Depth;
							while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == unknownDepth))
							{
							}
						}
					}
				}
			}

			if (isi != null)
			{
				isi.EndInit();
			}
			
			// target is assigned only after success; if an exception is thrown, the caller's
			// variable is left unchanged.
			target = res;
		}


		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			// Both passes iterate the same Hashtable, so each property is classified by the same
			// test in both passes.
			System.Collections.Hashtable properties = XSerializationManager.GetProperties(target);
			foreach (MetaProperty prop in properties.Values)
			{
				// elements
				if (prop.NeedSerialize(target))
				{
					object propValue = prop.GetValue(target);
					if (propValue != null)
					{
                        // In Reference mode only the referenced object's id is written; that
                        // object must be written elsewhere with the same id for reading to resolve
                        // it.
                        if (prop.ReferenceMode == ReferencePersistMode.Reference)
                        {
                            // object reference
                            writer.WriteAttributeString(prop.Name, manager.GetObjectID(propValue).ToString());
                        }
                        else
                        {
                            XSerializer xSerializer = XSerializationManager.GetSerializer(prop.PropertyInfo.PropertyType, prop);
                            // attributes
                            if (xSerializer.GetSerializeMode() == XSerializeMode.Attribute)
                            {
                                // Only Attribute-mode serializers write here; Element-mode values
                                // are written in the second pass.
                                writer.WriteAttributeString(prop.Name, xSerializer.SerializeToAttribute(propValue, prop.Converter));
                            }
                        }
					}
				}
			}
			foreach (MetaProperty prop in properties.Values)
			{
				// elements
				if (prop.NeedSerialize(target))
				{
                    XSerializer xSerializer = XSerializationManager.GetSerializer(prop.PropertyInfo.PropertyType, prop);

					// attributes are serialized on previous foreach block
					if (xSerializer.GetSerializeMode() == XSerializeMode.Element)
					{
                        // element
                        if (prop.ReferenceMode == ReferencePersistMode.Embedding)
                        {
                            object propValue = prop.GetValue(target);

                            if (propValue != null)
                            {
                                writer.WriteStartElement(prop.Name);
                                // The full type name is resolved by TypeUtilities.FindType on
                                // reading, and the id lets other properties refer to this object.
                                writer.WriteAttributeString(typeAttributeName, propValue.GetType().FullName);
                                writer.WriteAttributeString("id", manager.GetObjectID(propValue).ToString());
                                xSerializer.Serialize(propValue, writer, manager);
                                writer.WriteEndElement();
                            }
                        }
					}
				}
			}
		}


		/// <summary>
		/// Element mode makes parents write this object as a child element rather than as an
		/// attribute.
		/// </summary>
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}
	}
}
