/*
 * Stores a group wizard's data member and group expression as XSerializable strings and derives
 * the expression the group uses.
 */
namespace GarteTo.Reporting.Wizards
{
	using System.ComponentModel;
	using GarteTo.Framework.Serialization;
	using System.Resources;
	using System.Windows.Forms;
	using GarteTo.Reporting.DOM;
	using GarteTo.Reporting.Data;

	public class GroupWizardInfo
	{
		internal static string[] propertyUsed = new string[]{"DataMember", "GroupExpression"};

		private string dataMember = string.Empty;

		[XSerializable]
		[DefaultValue("")]
		public string DataMember
		{
			get
			{
				return dataMember;
			}
			set
			{
				dataMember = value;
			}
		}

		private string groupExpression = string.Empty;

		[XSerializable]
		[DefaultValue("")]
		public string GroupExpression
		{
			get
			{
				return groupExpression;
			}
			set
			{
				groupExpression = value;
			}
		}
		
		/// <summary>
		/// An empty GroupExpression falls back to GetData on the data member, e.g. DataMember
		/// "Orders" gives GetData("Orders"); a null one is returned as is.
		/// </summary>
		public string GetResultExpression()
		{
			if (GroupExpression == string.Empty)
			{
				return "GetData(\""+DataMember+"\")";
			}
			else
			{
				return GroupExpression;
			}
		}
	}
}
