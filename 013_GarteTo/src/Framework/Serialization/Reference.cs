/*
 * Holds a fixed triple of a target object, a MetaProperty descriptor and an integer id, all set
 * once by the constructor and exposed only through read-only properties.
 */
namespace GarteTo.Framework.Serialization
{
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Reference
	{
		public Reference(
			object target,
			MetaProperty descriptor,
			int id)
		{
			this.target = target;
			this.descriptor = descriptor;
			this.id = id;
		}

		object target;
		public object Target
		{
			get { return target; }
		}

		MetaProperty descriptor;
		public MetaProperty Descriptor
		{
			get { return descriptor; }
		}

		int id;
		public int ID
		{
			get { return id; }
		}
	}
}
