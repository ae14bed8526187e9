using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization
{
	/// <summary>
	/// Whether a value is written as an XML attribute or as a child element.
	/// </summary>
	[ComVisible(true)]
	public enum XSerializeMode
	{
		Attribute,
		Element
	}

	/// <summary>
	/// Whether a referenced object is written in place or as a reference to its name.
	/// </summary>
	[ComVisible(true)]
	public enum ReferencePersistMode
	{
		Embedding,
		Reference
	}
}
