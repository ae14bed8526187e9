using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms.Design
{
	/// <summary>
	/// The collection editor of the framework's collections in a property grid; once the user has
	/// confirmed a changed collection, OnCollectionChanged gets the items before and after.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class CollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		public CollectionEditor(Type type)
			: base(type)
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IList collection = value as IList;
			ArrayList original = collection != null ? new ArrayList(collection) : null;
			object result = base.EditValue(context, provider, value);
			IList edited = result as IList;
			if (original != null && edited != null && !SameItems(original, edited))
				OnCollectionChanged(context, provider, original, new ArrayList(edited));
			return result;
		}

		private static bool SameItems(IList a, IList b)
		{
			if (a.Count != b.Count)
				return false;
			for (int i = 0; i < a.Count; i++)
				if (!object.Equals(a[i], b[i]))
					return false;
			return true;
		}

		/// <summary>
		/// Called after the user confirmed a changed collection (e.g. to record the change for undo).
		/// </summary>
		public virtual void OnCollectionChanged(ITypeDescriptorContext context, IServiceProvider provider, IList originalCollection, IList newCollection)
		{
		}
	}
}
