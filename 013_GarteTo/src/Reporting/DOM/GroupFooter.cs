/*
 * A group footer band that prints only when the group changes. It compares the Group produced for
 * the current row with the one produced while the master band propagates, and records the group
 * after rendering. SortPriority 900 orders it after other controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	// Represents group footer controls
	[ToolboxImage(typeof(GroupFooter))]
	[Obsolete( "The GroupFooter is an obsoleted type. Please use the GroupBand and Footer instead." )]
	public class GroupFooter : GroupBandBase
	{
		protected override Color GetSectionCaptionColor()
		{
			return Color.Lavender;
		}

		public override int SortPriority
		{
			get
			{
				// GroupFooter should be after other controls
				return 900;
			}
		}

		[Browsable(false)]
		public override bool ProcessAggregatesAfter
		{
			get	{ return false; }
		}

		protected override void RenderControls()
		{
			base.RenderControls();
			this.lastGroup = this.Group;
		}

		protected override bool CheckConditions()
		{
			if (MasterBand == null) //GroupFooter unnecessary without DataBand as parent
				return true;

			// The cast assumes the master is a DataBand, and its last line always prints the
			// footer.
			if (((DataBand)MasterBand).IsLastLine)
				return true;

			// Generate is raised once to capture the current Group, then again between
			// StartPropagate and StopPropagate, and that pair must stay balanced.
			RaiseGenerate();
			object oldData = Group;

			this.MasterBand.StartPropagate();
			RaiseGenerate();
			this.MasterBand.StopPropagate();			

			// Printing happens only when the two values differ, e.g. "A" then "B" gives true; two
			// nulls count as equal.
			return !object.Equals(oldData, Group);
		}
	}
}
