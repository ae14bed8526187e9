/*
 * Serializes an object graph to XML and rebuilds it, delegating each type's body to an
 * XSerializer. The static Write and Read overloads wrap files, streams and text in XML readers or
 * writers and always use a fresh manager, so the id counter and id tables start empty for each
 * document. Writing emits a root element carrying type, id and version attributes, then lets the
 * type's serializer write the content; that serializer is taken from the property or from a
 * MetaType cached per Type. Reading resolves the type from the type attribute, lets the serializer
 * build the object, registers its id and then fills every reference recorded with
 * AddPendingReference.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Serialization
{
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class XSerializerAttribute : Attribute
	{
		private Type serializerType;
		private XSerializer serializer;

		public XSerializerAttribute(Type serializerType)
		{
			this.serializerType = serializerType;
		}

		public Type SerializerType { get { return serializerType; } }

		public XSerializer Serializer
		{
			get
			{
				// The serializer is created on first access through the type's public
				// parameterless constructor and then reused for the life of this attribute
				// instance. A type without such a constructor throws.
				if(serializer == null)
				{
					ConstructorInfo info = serializerType.GetConstructor(new Type[] { });
					if(info != null)
						serializer = (XSerializer)info.Invoke(new object[] { });
					else
						throw FrameworkExceptionBuilder.CanNotFindDefaultConstructor(serializerType);
				}
				return serializer;
			}
		}
	}

	/// <summary>
	/// Provides opportunity to serialize and deserialize an instance of a class as XML.
	/// </summary>
	[ComVisible(true)]
	public class XSerializationManager
	{
		static private Hashtable metaTypeTable = new Hashtable();

		private int id_count;
		private ArrayList references = new ArrayList();
		private Hashtable objectsTable = new Hashtable(); //key - id in int
		private Hashtable idTable = new Hashtable();  // key - object, value - id

		/// <summary>
		/// Creates a copy of the specified object.
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public static object Clone(object target)
		{
			StringBuilder sb = new StringBuilder();
			// The copy is made by writing target to an in-memory XML string and reading it back,
			// so only the state the serializers write survives.
			Write(target, new StringWriter(sb));

			using(StringReader sr = new StringReader(sb.ToString()))
				return Read(sr);
		}

		/// <summary>
		/// Serializes the object to the specified file.
		/// </summary>
		/// <param name="target">The object for serialization.</param>
		/// <param name="fileName">The file.</param>
		public static void Write(object target, string fileName)
		{	
			using(XmlWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
			{
				Write(target, writer);
				writer.Close();
			}
		}

		/// <summary>
		/// Serializes the object through the stream.
		/// </summary>
		/// <param name="target">The object for serialization.</param>
		/// <param name="stream"></param>
		public static void Write(object target, Stream stream)
		{
			// The writer is not closed here: Serialize flushes it, and the stream stays open for
			// the caller.
			Write(target, new XmlTextWriter(stream, Encoding.UTF8));
		}

		/// <summary>
		/// Serializes the object through the text writer.
		/// </summary>
		/// <param name="target">The object for serialization.</param>
		/// <param name="writer"></param>
		public static void Write(object target, TextWriter writer)
		{
			Write(target, new XmlTextWriter(writer));
		}

		/// <summary>
		/// Serializes the object through the xml writer.
		/// </summary>
		/// <param name="target">The object for serialization.</param>
		/// <param name="writer"></param>
		public static void Write(object target, XmlWriter writer)
		{
			new XSerializationManager().Serialize(target, writer);
		}

		/// <summary>
		/// Returns the object from the specified file (fileName).
		/// </summary>
		/// <param name="fileName">The file.</param>
		/// <returns>Returns the deserialized object.</returns>
		public static object Read(string fileName)
		{
			using(XmlTextReader reader=new XmlTextReader(fileName))
			{
				// Clearing XmlResolver stops the reader from fetching external entities or DTDs.
				reader.XmlResolver = null;
				return Read(reader);
			}
		}

		/// <summary>
		/// Returns the object from the specified stream.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns>Returns the deserialized object.</returns>
		public static object Read(Stream stream)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			reader.XmlResolver = null;
			return Read(reader);
		}

		/// <summary>
		/// Returns the object from the specified text reader.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns>Returns the deserialized object.</returns>
		public static object Read(TextReader reader)
		{
			XmlTextReader xmlReader = new XmlTextReader(reader);
			xmlReader.XmlResolver = null;
			return Read(xmlReader);
		}

		/// <summary>
		/// Returns the object from the specified xml reader.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns>Returns the deserialized object.</returns>
		public static object Read(XmlReader reader)
		{
			return new XSerializationManager().Deserialize(reader);
		}

		public static object Read(Type type, string resourceName)
		{
			// GetManifestResourceStream(Type, string) scopes resourceName by the namespace of
			// type. The stream is disposed once reading finishes.
			using (Stream stream = type.Assembly.GetManifestResourceStream(type, resourceName))
			{
				return Read(stream);
			}
		}

		public static XSerializer GetSerializer(Type type, MetaProperty property)
		{
			// A serializer set on the property overrides the one from the type's MetaType.
			if (property != null)
				if (property.Serializer != null)
					return property.Serializer;

			return GetMetaType(type).Serializer;
		}

		public static XSerializer GetSerializer(Type type)
		{
			return GetSerializer(type, null);
		}

		public void AddPendingReference(object obj, MetaProperty descriptor, int id)
		{
			references.Add(new Reference(obj, descriptor, id));
		}

		private void FixReferences()
		{
			// References whose id was never registered are skipped, and the property keeps its
			// value. The list is not cleared, so each call re-applies all earlier references.
			foreach (Reference reference in references)
			{
				object obj = GetObjectByID(reference.ID);
				if(obj != null)
					reference.Descriptor.SetValue(reference.Target, obj);
			}
		}

		public void RegisterObjectID(object obj, int id)
		{
			// The first object registered under an id wins; later registrations of the same id are
			// ignored.
			if (!objectsTable.Contains(id))
				objectsTable.Add(id, obj);
		}

		public object GetObjectByID(int id)
		{
			// Hashtable returns null for an unknown id, which FixReferences treats as unresolved.
			return objectsTable[id];
		}

		public int GetObjectID(object obj)
		{
			// Null maps to -1 and never consumes an id.
			if (obj == null)
				return -1;
			
			object id = idTable[obj];
			if (id != null)
				return (int)id;
			else
			{
				int newId;
				// Ids start at 1 and rise with each new object: the first object gets 1, the next
				// 2, and asking for the first again gives 1. Because idTable is a Hashtable,
				// objects that compare equal by Equals and GetHashCode share one id.
				id_count = newId = id_count + 1;
				idTable.Add(obj, newId);
				return newId;
			}
		}

		public static MetaType GetMetaType(Type type)
		{
			// The lock ensures every caller gets the same MetaType for a Type, built only once.
			lock(metaTypeTable)
			{
				MetaType result = metaTypeTable[type] as MetaType;
				if(result != null)
					return result;
				result = new MetaType(type);
				metaTypeTable.Add(type, result);
				return result;
			}
		}

		public static Hashtable GetProperties(object target)
		{
			return GetMetaType(target.GetType()).Properties;
		}

		private void SerializeObject(object target, XmlWriter writer, string tagName)
		{
			writer.WriteStartElement(tagName);
			writer.WriteAttributeString("type", target.GetType().FullName);
			// The id is assigned before the body is written, so any GetObjectID call for target
			// during the body returns this same id.
			writer.WriteAttributeString("id", GetObjectID(target).ToString());
			writer.WriteAttributeString("version", "2");
			GetSerializer(target.GetType()).Serialize(target, writer, this);
			writer.WriteEndElement();
		}


		/// <summary>
		/// The true argument writes a standalone declaration. WriteEndDocument closes any open
		/// elements, and Flush pushes the output while leaving the writer open.
		/// </summary>
		public void Serialize(object target, XmlWriter writer)
		{
			// запись внешнего элемента - корня
			writer.WriteStartDocument(true);

			// запись элемента свойства target
			SerializeObject(target, writer, "root");

			writer.WriteEndDocument();
			writer.Flush();
		}

		private void ReadElement(XmlReader reader)
		{
			// Advances past the declaration, whitespace and comments to the first element start,
			// where DeserializeObject reads its attributes.
			while(reader.Read())
				if(reader.NodeType == XmlNodeType.Element)
					break;
		}

		private object DeserializeObject(XmlReader reader)
		{
			// The type attribute holds the full type name written by SerializeObject; a name that
			// cannot be resolved throws.
			Type type = TypeUtilities.FindType(reader.GetAttribute("type"));
			if(type == null)
				throw FrameworkExceptionBuilder.UnknowType();

			string idStr = reader.GetAttribute("id");
			string version = reader.GetAttribute("version");

			object target = null;
			GetSerializer(type).Deserialize(ref target, reader, type, this);

			// An empty or absent id skips registration, and a non-numeric id makes Int32.Parse
			// throw FormatException.
			if(idStr != null && idStr != String.Empty)
			{
				int id = Int32.Parse(idStr);
				RegisterObjectID(target, id);
			}

			// References are fixed only after the root is registered, so a reference to the root
			// resolves too.
			FixReferences();

			return target;
		}

		public object Deserialize(XmlReader reader)
		{
			ReadElement(reader);

			return DeserializeObject(reader);
		}
	}
}
