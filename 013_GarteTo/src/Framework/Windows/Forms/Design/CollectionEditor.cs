using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms.Design
{
	/// <summary>
	/// The collection editor of the framework's collections in a property grid.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class CollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		public CollectionEditor(Type type)
			: base(type)
		{
		}
	}
}
