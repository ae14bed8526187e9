/*
 * Groups a collection of styles with a title and description so they serialize as one unit.
 * StyleSheetEditor edits it in a property grid, and ToString returns the title so the sheet is
 * listed by that name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Named set of styles.
	/// </summary>
	[Editor(typeof(StyleSheetEditor), typeof(UITypeEditor))]
	public class StyleSheet 
	{
		public const string StyleSheetExt = "rss";
		
		/// <summary>
		/// Created once and exposed without a setter, so callers change the contents of the
		/// collection, not the reference.
		/// </summary>
		private StyleCollection styles = new StyleCollection();

		/// <summary>
		/// Starts empty rather than null, matching DefaultValue(""), so an untouched title counts
		/// as the default.
		/// </summary>
		private string title = String.Empty;
		
		private string description = String.Empty;

		[XSerializable]
		public StyleCollection Styles
		{
			get{return styles;}
		}

		[XSerializable]
		[DefaultValue("")]
		public string Title
		{
			get {return title;}
			set {title = value;}
		}


		[XSerializable]
		[DefaultValue("")]
		public string Description
		{
			get {return description;}
			set {description = value;}
		}

		public override string ToString()
		{
			return this.Title;
		}

	}
}
