/*
 * Typed collection of Paragraph objects built on CollectionBase. Each method forwards to the
 * inherited List, so List's own checks and exceptions apply.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections;

namespace GarteTo.Framework.Text
{
    [ExcludeDocumentation]
    internal class ParagraphCollection : CollectionBase
	{

		/// <summary>
		/// Returns its argument so a caller can keep the added paragraph.
		/// </summary>
		public Paragraph Add(Paragraph value)
		{
			List.Add(value);
			return value;
		}

		/// <summary>
		/// Adds a new empty Paragraph and returns it for the caller to fill.
		/// </summary>
		public Paragraph Add()
		{
			return Add(new Paragraph());
		}

		public void AddRange(Paragraph[] values)
		{
			foreach (Paragraph val in values)
			{
				Add(val);
			}

		}
		
		public void Remove(Paragraph value)
		{
			List.Remove(value);
		}
		
		public void Insert(int index, Paragraph value)
		{
			List.Insert(index, value);
		}

	
		public bool Contains(Paragraph value)
		{
			return List.Contains(value);
		}
		
		public int IndexOf(Paragraph value)
		{
			return List.IndexOf(value);
		}

		public Paragraph this[int index]
		{
			// Uses "as", so an item that is not a Paragraph reads as null.
			get { return List[index] as Paragraph; }
			set { List[index] = value; }
		}		
	}	
}
