using System;

using System.Xml;



namespace GarteTo.Framework.Serialization

{

	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public class TextElementSerializer: XSerializer

	{	

		/// <summary>
		/// The string is written as the text content of an element, not as an attribute.
		/// </summary>
		public override XSerializeMode GetSerializeMode() { return XSerializeMode.Element; }

		/// <summary>

		/// Reads a string from the Xml reader.

		/// </summary>

		/// <param name="target">Receives the deserialized string.</param>

		/// <param name="reader">An instance of the <see cref="XmlReader"/> class from which an object should be deserialized.</param>

		/// <param name="type">The type of the object to deserialize.</param>

		/// <param name="manager">A current serialization process.</param>

		public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager) 

		{ 

			// ReadString returns the text content of the current element, and an empty element
			// yields an empty string.
			target = reader.ReadString(); 

		}



		/// <summary>

		/// Writes a string to the Xml writer.

		/// </summary>

		/// <param name="target">An object to serialize.</param>

		/// <param name="writer">An instance of the <see cref="XmlWriter"/> into which an object should be serialized.</param>

		/// <param name="manager">A current serialization process.</param>

		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager) 

		{

			// The cast requires target to be a string. WriteString escapes markup characters such
			// as < and &.
			writer.WriteString((string)target);

		}

	}

}
