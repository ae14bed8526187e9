/*
 * A ToolStripMenuItem that only stores a Type, given to the constructor or set through
 * ElementType; nothing in this class reads it.
 */
using System;
using System.Windows.Forms;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Класс пункта меню выбора типа вставляемого элемента.
	/// </summary>
	internal class InsertToolStripMenuItem : ToolStripMenuItem
	{
		public InsertToolStripMenuItem()
		{
		}
	
		public InsertToolStripMenuItem(Type elementType)
		{
			this.elementType = elementType;
		}
	
		public Type ElementType
		{
			get { return elementType; }
			set { elementType = value; }
		}
		private Type elementType;
	}
}
