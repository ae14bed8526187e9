/*
 * Defines a band that can only be placed inside a DataBand and exposes a bindable Group value,
 * with a lavender section caption. It marks itself obsolete and serves as the base for
 * GroupFooter.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents class for building group bands.
	/// </summary>
	[ToolboxBitmap(typeof(GroupBandBase)), Obsolete( "The GroupBandBase is an obsoleted type. Please use the GroupBand instead." )]
	[DefaultBindingProperty("Group")]
	public class GroupBandBase : DetailBase
	{
		/// <summary>
		/// Group value recorded when the band last rendered; GroupFooter sets it after rendering
		/// its controls.
		/// </summary>
		internal object lastGroup;

		private object group;

		[
		Category("Render"),
		LocalizableDescription("Reporting.Descriptions", "GroupBandBase.Group","Determines the current group."),
		ReportBindable,
		Browsable(false)
		]
		public object Group
		{
			get { return group; }
			set { group = value; }
		}

		protected override Color GetSectionCaptionColor()
		{
			return Color.Lavender;
		}

		public override bool IsValidParent(ReportControl c)
		{
			// Accepts DataBand or any subclass; any other control or null returns false.
			return c is DataBand;
		}
	}
}
