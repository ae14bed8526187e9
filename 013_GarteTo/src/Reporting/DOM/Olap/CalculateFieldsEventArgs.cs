using System;
using System.Collections;

namespace GarteTo.Reporting.DOM.Olap
{
	/// <summary>
	/// Data of the pivot table's CalculateFields event: the script adds the value of every layout
	/// expression for the current record, keyed by the expression's text.
	/// </summary>
	public class CalculateFieldsEventArgs : EventArgs
	{
		private Hashtable fieldValues = new Hashtable();

		public Hashtable FieldValues
		{
			get { return fieldValues; }
		}

		public void AddFieldValue(string expression, object value)
		{
			fieldValues[expression] = value;
		}
	}
}
