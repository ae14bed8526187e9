namespace GarteTo.Reporting.DOM
{
	using System;
	using System.ComponentModel;
	using System.Drawing;

	using GarteTo.Framework.Drawing;
	using GarteTo.Framework.Drawing.Design;
	using GarteTo.Framework.Localization;
	using GarteTo.Framework.Serialization;
	using GarteTo.Reporting.Rendering;

	/// <summary>
	/// Base of the bands that belong to the page rather than to the data flow (page header,
	/// page footer, overlay): they render once on every production page and take no used height.
	/// </summary>
	public class PageBand : RegularBandBase
	{
		public override bool IsValidParent(ReportControl c)
		{
			return c is Page;
		}

		public override int SortPriority
		{
			get { return 0; }
		}

		public override void Render()
		{
			RaiseGenerate();
			if (!Visible || !CheckConditions())
				return;
			PrepareControls();
			CalculateRenderHeight();
			GrowControls();
			CalculateCaretPosition();
			RenderControls();
			UpdatePageArea();
		}
	}

	/// <summary>
	/// The footer of every page: it sits at the bottom of the printable area and shortens it.
	/// </summary>
	[ToolboxImage(typeof(PageFooter))]
	public class PageFooter : PageBand
	{
		protected override Color GetSectionCaptionColor()
		{
			return Color.Lavender;
		}

		public override int SortPriority
		{
			get { return 1; }
		}

		protected override void CalculateCaretPosition()
		{
			Engine.Caret = new Vector(0, Engine.PageRenderArea.Bottom - RenderHeight);
		}

		protected override void UpdatePageArea()
		{
			VectorRectangle rect = Engine.PageRenderArea;
			rect.Height -= RenderHeight;
			Engine.PageRenderArea = rect;
		}
	}

	/// <summary>
	/// Base of the bands rendered in the data flow (detail, footer, group bands): each render
	/// places the band's controls at the caret and takes its height from the page.
	/// </summary>
	public class DetailBase : RegularBandBase
	{
		private double minSpaceAfter = 0;
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[XSerializable]
		[DefaultValue(0.0)]
		[Category("Render")]
		[LocalizableDescription("Reporting.Descriptions", "DetailBase.MinSpaceAfter", "Determines the minimal free space that must remain below the band on the page.")]
		public double MinSpaceAfter
		{
			get { return minSpaceAfter; }
			set { minSpaceAfter = value; }
		}

		private bool canBreak = false;
		[XSerializable]
		[DefaultValue(false)]
		[Category("Render")]
		[LocalizableDescription("Reporting.Descriptions", "DetailBase.CanBreak", "Indicates whether the band may be continued on the next page.")]
		public bool CanBreak
		{
			get { return canBreak; }
			set { canBreak = value; }
		}

		/// <summary>
		/// Runs for each visible instance that is rendered.
		/// </summary>
		internal virtual void OnRenderVisibleInstance()
		{
		}

		protected override void CalculateCaretPosition()
		{
			Engine.Caret = new Vector(Engine.ColumnDX, Engine.PageRenderArea.Y + Engine.UsedHeight);
		}

		protected override void UpdatePageArea()
		{
			Engine.UsedHeight += RenderHeight;
		}

		public override void Render()
		{
			if (!CheckConditions())
				return;
			RaiseGenerate();
			if (!Visible)
				return;
			// As for the other bands: the column break before the page break, and after the
			// content the page break before the column break.
			if (NewColumnBefore)
				Engine.NewColumn();
			if (NewPageBefore)
				Engine.NewPage();
			PrepareControls();
			CalculateRenderHeight();
			GrowControls();
			// A band that does not fit on what is left of the column or page moves on; an empty
			// page is never replaced, so a band higher than a page still renders once.
			if (Engine.FreeHeight < RenderHeight)
			{
				if (Engine.ColumnsCount > 1)
					Engine.NewColumn();
				else
					Engine.NewPage(SydeBySide);
			}
			CalculateCaretPosition();
			RenderControls();
			UpdatePageArea();
			Engine.IsClearPage = false;
			Engine.IsClearColumn = false;
			OnRenderVisibleInstance();
			if (NewPageAfter)
				Engine.NewPage();
			if (NewColumnAfter)
				Engine.NewColumn();
		}
	}

	/// <summary>
	/// The header of a data band: rendered before its first record, and again on every page or
	/// column when asked to.
	/// </summary>
	[ToolboxImage(typeof(Header))]
	public class Header : DetailBase
	{
		private bool repeatEveryPage;
		[Category("Render")]
		[DefaultValue(false)]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Header.RepeatEveryPage", "Indicates whether the band content should be repeated at the top of every page.")]
		public bool RepeatEveryPage
		{
			get { return repeatEveryPage; }
			set { repeatEveryPage = value; }
		}

		private bool repeatEveryColumn;
		[Category("Render")]
		[DefaultValue(false)]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "Header.RepeatEveryColumn", "Indicates whether the band content should be repeated at the beginning of every column.")]
		public bool RepeatEveryColumn
		{
			get { return repeatEveryColumn; }
			set { repeatEveryColumn = value; }
		}

		protected override Color GetSectionCaptionColor()
		{
			return Color.Lavender;
		}

		public override int SortPriority
		{
			get { return 100; }
		}

		[Browsable(false)]
		public override bool ProcessAggregatesAfter
		{
			get { return false; }
		}

		public override bool IsValidParent(ReportControl c)
		{
			return c is DataBandBase;
		}

		public override void Render()
		{
			base.Render();
			// A header repeated on a new page stays below the repeated headers of that page.
			if (RepeatEveryPage && Engine.UsedHeight > Engine.repeatedHeadersHeight)
				Engine.repeatedHeadersHeight = Engine.UsedHeight;
		}
	}

	/// <summary>
	/// A band whose controls render side by side with the band that follows it.
	/// </summary>
	[ToolboxImage(typeof(SideBySide))]
	public class SideBySide : RegularBand
	{
		public override void Render()
		{
			RaiseGenerate();
			if (!Visible || !CheckConditions())
				return;
			Bookmark start = Engine.RememberPosition();
			double maxHeight = Engine.UsedHeight;
			int maxPage = Engine.PageNumber;
			foreach (RegularBandBase band in GetSortedBands(Controls))
			{
				Engine.RestorePosition(start);
				band.Render();
				if (Engine.PageNumber > maxPage || (Engine.PageNumber == maxPage && Engine.UsedHeight > maxHeight))
				{
					maxPage = Engine.PageNumber;
					maxHeight = Engine.UsedHeight;
				}
			}
			if (Engine.PageNumber == maxPage)
				Engine.UsedHeight = maxHeight;
		}

		public override bool IsValidChild(ReportControl c)
		{
			return c is RegularBandBase;
		}
	}

	/// <summary>
	/// A band placed inside another band that renders its controls across the page, starting a
	/// cross page when the width runs out.
	/// </summary>
	[ToolboxImage(typeof(CrossBand))]
	public class CrossBand : RegularBandBase
	{
		public override void Render()
		{
			RaiseGenerate();
			if (!Visible || !CheckConditions())
				return;
			PrepareControls();
			CalculateRenderHeight();
			if (Engine.FreeWidth < Size.Width)
				Engine.NewCrossPage();
			Vector caret = Engine.Caret;
			Engine.Caret = new Vector(caret.X + Engine.UsedWidth, caret.Y);
			RenderControls();
			Engine.Caret = caret;
			Engine.UsedWidth += Size.Width;
		}

		public override bool IsValidChild(ReportControl c)
		{
			return c is VisualControl;
		}
	}

	/// <summary>
	/// A regular band that keeps aggregates: each processed record adds an instance to them.
	/// </summary>
	public class AggregatesRegularBand : RegularBand
	{
		private AggregateCollection aggregates = new AggregateCollection();
		[XSerializable]
		[Category("Data")]
		[LocalizableDescription("Reporting.Descriptions", "AggregatesRegularBand.Aggregates", "Determines the aggregates of the band.")]
		public AggregateCollection Aggregates
		{
			get { return aggregates; }
		}

		protected void ProcessAggregates()
		{
			foreach (Aggregate aggregate in aggregates)
				aggregate.AddInstance(Engine);
		}

		internal void ClearRunningAggregates()
		{
			foreach (Aggregate aggregate in aggregates)
			{
				if (aggregate.Running)
					aggregate.ClearRecords();
			}
		}
	}
}
