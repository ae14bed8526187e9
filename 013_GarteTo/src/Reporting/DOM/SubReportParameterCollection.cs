using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Drawing.Design;
namespace GarteTo.Reporting.DOM
{
	#region SubReportParameterCollection
	/// <summary>
	/// Represents a collection of SubReportParameter objects.
	/// </summary>
	[Serializable]
	[Editor(typeof(GarteTo.Reporting.DOM.Design.DesignerCollectionEditor),typeof(UITypeEditor))]
	public class SubReportParameterCollection : CollectionBase
	{
	#region Constructors
		public SubReportParameterCollection():base()
		{
		}
		/// <summary>
		/// The three arrays are parallel. The length of names drives the loop, so a shorter objects
		/// or expressions array throws IndexOutOfRangeException partway through, leaving the
		/// earlier entries added.
		/// </summary>
		public SubReportParameterCollection(string[] names,object[] objects,string[]expressions):base()
		{
			for (int i=0;i<names.Length;i++)
				Add(names[i],objects[i],expressions[i]);
		}
	#endregion

	#region Methods
		/// <summary>
		/// Add new SubReportParameter object to the end of the collection.
		/// </summary>
		/// <param name="parameter">Parameter to add.</param>
		public void Add(SubReportParameter parameter)
		{
			// No check for duplicate names. The string indexer returns only the first match.
			List.Add(parameter);
		}
		
		/// <summary>
		/// Add new SubReportParameter object to the end of the collection.
		/// </summary>
		/// <param name="name">Name of parameter.</param>
		/// <param name="value">Value of parameter.</param>
		/// <param name="expression">Expression of parameter.</param>
		public void Add(string name,object value,string expression)
		{
			this.Add(new SubReportParameter(name,value,expression));
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Get the SubReportParameter characteristic at the given index.
		/// </summary>
		/// <param name="index">Zero-based index.</param>
		public SubReportParameter this[int index]
		{
			get
			{
				// An element that is not a SubReportParameter comes back as null rather than
				// throwing.
				return List[index] as SubReportParameter;
			}
		}
		
		/// <summary>
		/// Get the named SubReportParameter characteristic.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		public SubReportParameter this[string name]
		{
			get
			{
				// Linear, case-sensitive search. Returns null when no parameter has the name.
				foreach (SubReportParameter parameter in List)
				if (parameter.Name == name)
					return parameter;
				return null;
			}
		}
		#endregion
	}
	#endregion
}
