/*
 * Stores named values in a Hashtable. Adding an existing name overwrites its value, and reading an
 * unknown name returns null.
 */
using System.Collections;

namespace GarteTo.Reporting.Export
{
	public class ExtraParameters
	{
		private Hashtable parameters = new Hashtable();

		public ExtraParameters()
		{
		}

		public void AddParameter(string parameterName, object value)
		{
			parameters[parameterName] = value;
		}

		public object this[string parameterName]
		{
			get { return parameters[parameterName]; }
		}
	}
}
