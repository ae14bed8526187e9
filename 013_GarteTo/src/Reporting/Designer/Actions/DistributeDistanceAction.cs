/*
 * Lets the designer spread its selected controls at equal spacing along one axis. The constructor
 * picks a name and localized caption for the given direction and subscribes Action_Execute to
 * Execute. It also stores the service, designer and direction that Action_Execute later reads.
 * When the action runs, all of the layout work is passed to the ArrangeService. IsLegalControl
 * admits a control only when its exact runtime type appears in AllowedTypes. Localize re-reads the
 * same resource keys as the constructor, so captions can follow a language change.
 */
#region Using directives

using System;
using System.Drawing.Design;
using System.ComponentModel.Design;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;

#endregion

namespace GarteTo.Reporting.Designer.Actions
{
	/// <summary>
	/// Action to distribute selected controls with equal distance
	/// </summary>
	internal class DistributeDistanceAction : ReportAction
	{
		/// <summary>
		/// Set once in the constructor and passed to the service on each execution.
		/// </summary>
		private ReportDesigner designer = null;
		private Direction direction;
		private ArrangeService service;
		
		/// <summary>
		/// Matched by exact type equality in IsLegalControl, so a subclass of a listed type is
		/// rejected unless it is listed itself.
		/// </summary>
		private System.Type[] AllowedTypes = 
			new System.Type[]{typeof(GarteTo.Reporting.DOM.TextBox), 
				typeof(GarteTo.Reporting.DOM.AdvancedText),
				 
				typeof(GarteTo.Reporting.DOM.Picture), 
				typeof(GarteTo.Reporting.DOM.Shape), 
				typeof(GarteTo.Reporting.DOM.ZipCode), 
				
				typeof(GarteTo.Reporting.DOM.BarCode), 
				typeof(GarteTo.Reporting.DOM.RichText),
				typeof(GarteTo.Reporting.DOM.WinFormsControl),	
				typeof(GarteTo.Reporting.DOM.ChartControl),
				typeof(GarteTo.Reporting.DOM.Widget),

				typeof(GarteTo.Reporting.DOM.PageHeader),
				typeof(GarteTo.Reporting.DOM.DataBand),
				typeof(GarteTo.Reporting.DOM.BandContainer),
				typeof(GarteTo.Reporting.DOM.Header),
				typeof(GarteTo.Reporting.DOM.Detail),
				typeof(GarteTo.Reporting.DOM.GroupBand),
				typeof(GarteTo.Reporting.DOM.SideBySide),
				typeof(GarteTo.Reporting.DOM.SubReport),
				typeof(GarteTo.Reporting.DOM.Content),
				typeof(GarteTo.Reporting.DOM.Footer),
				typeof(GarteTo.Reporting.DOM.PageFooter),
				typeof(GarteTo.Reporting.DOM.PageOverlay),
				typeof(GarteTo.Reporting.DOM.CrossBand),
				typeof(GarteTo.Reporting.DOM.Olap.PivotTable),
				
				typeof(GarteTo.Reporting.DOM.GroupHeader),
				typeof(GarteTo.Reporting.DOM.GroupFooter)};

		/// <summary>
		/// See <see cref="ReportAction.IsLegalControl" />
		/// </summary>
		public override bool IsLegalControl(GarteTo.Reporting.DOM.ReportControl rc)
		{
			// Linear scan over the list; rc must be non-null because GetType is called on it.
			foreach(Type tp in AllowedTypes)
				if(rc.GetType() == tp)
					return true;
			return false;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DistributeDistanceAction"/> class
		/// </summary>
		/// <param name="direction">direction to distribute distance</param>
		public DistributeDistanceAction(
			ArrangeService service,
			ReportDesigner designer,
			Direction direction)
		{
			this.IsGroupAction = true;
			// Every direction value other than Horisontal falls to the vertical branch.
			if(direction == Direction.Horisontal)
			{
				this.Name = "DistributeHorizontally";
				// These section and key names must stay identical to those in Localize, or the
				// caption would change after a language switch.
				this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeHorizontallyText", "Distribute Horizontally");
				this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeHorizontallyToolTip", "Distribute distance between selected controls in horizontal direction");
			}
			else
			{
				this.Name = "DistributeVertically";
				this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeVerticallyText", "Distribute Vertically");
				this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeVerticallyToolTip", "Distribute distance between selected controls in vertical direction");
			}
			this.ShowTextInToolBar = false;
			// Subscribing before the fields are assigned is harmless, because the handler only
			// runs when Execute is raised after construction.
			this.Execute += new EventHandler(Action_Execute);
			this.IsTypeSpecific = false;
			this.designer = designer;
			this.direction = direction;
			this.service = service;
		}

		public override void Action_Execute(object sender, EventArgs e)
		{
			// The action holds no layout logic itself; the service uses the stored direction and
			// the designer to rearrange the selection.
			this.service.ApplyDistributeDistance(this.direction, designer);
		}

		/// <summary>
		/// see<see cref="Localize" /> of base class>
		/// </summary>
		public override void Localize()
		{
			// Only Text and ToolTip are refreshed; Name stays the same, since it was chosen once
			// from the direction in the constructor.
			if(this.direction == Direction.Horisontal)
			{
				this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeHorizontallyText", "Distribute Horizontally");
				this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeHorizontallyToolTip", "Distribute distance between selected controls in horizontal direction");
			}
			else
			{
				this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeVerticallyText", "Distribute Vertically");
				this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "DistributeVerticallyToolTip", "Distribute distance between selected controls in vertical direction");
			}
		}
	}
}
