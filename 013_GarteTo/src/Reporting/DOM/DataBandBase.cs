using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.Data.Groupping;
using GarteTo.Reporting.DOM.Design;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// The base class for all the bands containing data.
	/// </summary>
	[ToolboxBitmap(typeof(DataBandBase))]
	public abstract class DataBandBase : AggregatesRegularBand, IDataBand
	{
		/// <summary>
		/// Initializes a new instance of the DataBandBase class with the default settings.
		/// </summary>
		protected DataBandBase() { }

		private int columnsCount;

		[Category("Layout"), XSerializable, DefaultValue(0)]
		[LocalizableDescription("Reporting.Descriptions", "DataBandBase.ColumnsCount", "Indicates the number of columns.")]
		public int ColumnsCount
		{
			get { return columnsCount; }
			set { columnsCount = value; }
		}

		private double columnsGap;

		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[XSerializable, DefaultValue(0f)]
		[LocalizableDescription("Reporting.Descriptions", "DataBandBase.ColumnsGap", "Determines space between columns.")]
		[Category("Layout")]
		public double ColumnsGap
		{
			get { return columnsGap; }
			set { columnsGap = value; }
		}

		private bool showBottom = true;

		[Category("Design"), XSerializable, DefaultValue(true)]
		[LocalizableDescription("Reporting.Descriptions", "DataBandBase.ShowBottom", "Indicates whether the bottom bar of the band should be displayed in the design mode.")]
		public bool ShowBottom
		{
			get { return showBottom; }
			set { showBottom = value; }
		}

		/// <summary>
		/// Gets the current data item.
		/// </summary>
		[Browsable(false)]
		public object DataItem
		{
			get { return navigator.Current; }
		}

		private int lineNumber;

		/// <summary>
		/// Gets the current line number.
		/// </summary>
		[Browsable(false)]
		public int LineNumber
		{
			get
			{
				// In propagate mode this reports the number the next line will get. For example,
				// after 3 printed lines it returns 4.
				if (navigator.PropogateMode == true)
					return lineNumber + 1;
				return lineNumber;
			}
		}

		/// <summary>
		/// Gets the current record number. 
		/// </summary>
		[Browsable(false)]
		public int RecordNumber
		{
			get { return navigator.RecordNumber; }
		}

		/// <summary>
		/// Gets a value indicating whether the current record is the first one.
		/// </summary>
		[Browsable(false)]
		public bool IsFirstLine
		{
			get { return Navigator.IsFirstRecord; }
		}

		/// <summary>
		/// Gets a value indicating whether the current record is the last one.
		/// </summary>
		[Browsable(false)]
		public bool IsLastLine
		{
			// True once the navigator has no further items, which includes an empty source.
			get { return !Navigator.HasMoreItems; }
		}

		private string getDataScript = string.Empty;

		/// <summary>
		/// Gets or sets name of the script that will be invoked when the band obtains data from the data source.
		/// </summary>
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
		[Category("Script"), XSerializable, DefaultValue("")]
		[LocalizableDescription("Reporting.Descriptions", "DataBandBase.GetDataScript", "Determines the code of the script that will be invoked when the band obtains data from the data source.")]
		public string GetDataScript
		{
			get { return getDataScript; }
			set { getDataScript = value; }
		}

		/// <summary>
		/// Creates <see cref="DataNavigator"/> used by the current band for iterating.
		/// </summary>
		/// <returns>The data navigator.</returns>
		protected abstract DataNavigator CreateNavigator();

		internal abstract string GetDataListName();

		/// <summary>
		/// Returns the collection of the sub-band aggregates and groups.
		/// </summary>
		/// <returns>The collection of totals.</returns>
		protected abstract DataBandTotalCollection GetTotals();
		/// <summary>
		/// Gets the current group.
		/// </summary>
		/// <returns>The current group.</returns>
		protected abstract Group GetGroup();
		protected internal abstract void ProcessRecordCore();
		internal abstract void ClearPageTotalsStatus();
		internal abstract void CalculatePageTotals();

		/// <summary>
		/// Retrieves the max nesting level of bands and groups.
		/// </summary>
		protected int GetLevel()
		{
			// Counts the band itself as 1. A band with a child data band that has its own child
			// data band gives 3. Non-data children add nothing.
			int result = 1;
			foreach (ReportControl control in Controls)
			{
				if (control is DataBandBase)
				{
					int level = ((DataBandBase)control).GetLevel() + 1;
					if (level > result)
						result = level;
				}
			}

			return result;
		}

		/// <summary>
		/// Сhooses the caption bar color.
		/// </summary>
		protected override Color GetSectionCaptionColor()
		{
			return Color.LightSteelBlue;
		}

		/// <summary>
		/// Repaints the band in the design mode.
		/// </summary>
		/// <param name="args">Defines the printer graphics and auxiliary info.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="args"/> is null.</exception>
		protected override void OnPaint(PaintArguments args)
		{
			Graphics g = args.Graphics;

			// A ColumnsCount of 0 or 1 means a single column, and no guides or column state are
			// used.
			if (ColumnsCount > 1)
			{
				// Example: page width 2100, margins 100 and 100, gap 50, 3 columns gives a client
				// width of 1800 and a column width of 600. The guides are drawn at 750/700 and
				// 1400/1350.
				double clientWidth = Page.Size.Width - Page.Margins.Left;
				clientWidth -= Page.Margins.Right + ColumnsGap * (ColumnsCount - 1);

				double columnWidth = clientWidth / ColumnsCount;

				for (int i = 1; i < ColumnsCount; ++i)
				{
					// n is the left edge of column i+1. n - ColumnsGap is the right edge of column
					// i.
					double n = Page.Margins.Left + i * (columnWidth + ColumnsGap);
					g.DrawLine(Pens.Pink, (float)n, 0, (float)n, (float)Size.Height);
					g.DrawLine(Pens.Pink, (float)(n - ColumnsGap), 0, (float)(n - ColumnsGap), (float)Size.Height);
				}

			}

			base.OnPaint(args);

			using (Pen pen = new Pen(Color.Gray, 4.1666665f))
			using (Brush brush = new SolidBrush(GetSectionCaptionColor()))
			using (Font bottomFont = new Font("Arial", 8.0f))
			{
				if (ShowBottom == true)
				{
					// The bottom bar is 45 units tall, drawn inside the lower edge of the band.
					g.FillRectangle(brush, 0f, (float)(Size.Height - 45d), (float)Size.X, 45f);
					g.DrawRectangle(pen, 0f, (float)(Size.Height - 45d), (float)Size.X, 45f);

					g.DrawString(Language.CurrentLanguage.GetString("Reporting.CommonStrings", "EndOf", "end of") + " " +
						Name, bottomFont, Brushes.Black, 0.4f, (float)(Size.Height - 45d) + 0.02f);
				}
			}
		}

		internal DataNavigator Navigator
		{
			get { return navigator; }
			set { navigator = value; }
		}

		private DataNavigator navigator;

		internal bool NewPageRender;

		internal bool NewColumnRender;

		internal bool NewCrossPage;

		/// <summary>
		/// See IBand.Render
		/// </summary>
		public override void Render()
		{
			base.Render();

			lineNumber = 0;
			if (navigator != null)
				/*
				Ensure that all external navigators were ended BEFORE current navigator begins.
				It's so natural that sub bands will complete iteration before parent band!
				*/
			{
				Engine.DataNavigationManager.EndNavigator(navigator);
			}

			navigator = CreateNavigator();
			try
			{
				if (ColumnsCount > 1)
					Engine.InitColumnState(0, ColumnsCount, ColumnsGap);
				// Emptiness is captured before the loop consumes the navigator. With no records,
				// neither the header nor the footer is rendered.
				bool isNavigatedEmptyOrEof = !navigator.HasMoreItems;
				Enter();
				RaiseGenerate();
				// The footer decision uses this visibility, taken before any record is processed,
				// so per-record changes to Visible do not suppress the footer.
				bool visibility = Visible;
				ResetRunningTotals();
				if (!isNavigatedEmptyOrEof)
				{
					if (Visible == true)
						RenderHeader();
				}
				// The flag is raised only after the header has been rendered and is cleared in the
				// finally block, so OnNewPage and OnNewColumn repeat headers only while records
				// are being walked.
				renderingChilds = true;
				try
				{
					while (navigator.HasMoreItems == true)
					{
						navigator.MoveNext();

						// RenderInstance runs between Save and Restore, so the next HasMoreItems
						// check and MoveNext start from the state saved right after this move.
						navigator.Save();

						RenderInstance();

						navigator.Restore();

						Engine.CheckCancel();
					}
				}
				finally
				{
					if (isNavigatedEmptyOrEof == false)
					{
						if (visibility == true)
							RenderFooter();
					}

					renderingChilds = false;
					Leave();
					if (ColumnsCount > 1)
					{
						// When the band ends partway through a column set, the rest of the current
						// column is counted as used, so the following content starts below all
						// columns. The column state is then reset to a single flow.
						if (Engine.ColumnNumber != 1)
							Engine.UsedHeight += Engine.FreeHeight;
						Engine.InitColumnState(0, 0, 0);
					}
				}

			}
			finally
			{
				/*
				Do NOT change the sequence of calls! 
				EndNavigator follow Reset, but not visa versa
				*/
				Engine.DataNavigationManager.EndNavigator(navigator);
				navigator.Reset();
			}
		}

		private void RenderInstance()
		{
			// clear Page Level Aggregates
			ClearPageTotalsStatus();
			// Retrieve Data Item
			RaiseGetData();
			// Calculate Page Level Aggregates
			RaiseGenerate();
			// Check Conditions
			if (CheckConditions() == true)
			{
				if (Visible == true)
				{
					// Output
					lineNumber++;
					Engine.LineNumber = lineNumber;
					// A column break comes before a page break here. After the children the order
					// is reversed.
					if (NewColumnBefore == true)
						Engine.NewColumn();
					if (NewPageBefore == true)
						Engine.NewPage();
				}
				// Record totals are calculated even when the band is invisible, as long as the
				// conditions pass.
				CalculateRecord();
				if (Visible == true)
				{
					RenderChilds();
					if (NewPageAfter == true)
						Engine.NewPage();
					if (NewColumnAfter == true)
						Engine.NewColumn();
				}
			}
		}

		private void RenderFooter()
		{
			Footer innerFooter = null;

			foreach (ReportControl control in GetSortedBands(Controls))
			{
				if (control is Footer)
				{
					// Every footer but the last renders normally, with its own break settings.
					if (innerFooter != null)
						innerFooter.Render();
					innerFooter = (Footer)control;
				}
			}
			if (innerFooter != null)
			{
				// Only the last footer in sorted order has its break flags suppressed while it
				// renders. The breaks are issued after renderingChilds is cleared, so they repeat
				// no headers, and the flags are restored for the next Render.
				bool isNewColumnAfter = innerFooter.NewColumnAfter;
				bool isNewPageAfter = innerFooter.NewPageAfter;
				innerFooter.NewColumnAfter = false;
				innerFooter.NewPageAfter = false;
				innerFooter.Render();
				renderingChilds = false;
				if (isNewColumnAfter == true)
					Engine.NewColumn();
				if (isNewPageAfter == true)
					Engine.NewPage();
				innerFooter.NewColumnAfter = isNewColumnAfter;
				innerFooter.NewPageAfter = isNewPageAfter;
			}
		}

		private void RenderChilds()
		{
			bool aggregatesProcessed = false;
			foreach (RegularBandBase band in GetSortedBands(Controls))
			{
				if ((band is Header || band is Footer) == false)
				{
					// Aggregates are processed once, just before the first body child whose
					// ProcessAggregatesAfter is false. If there is no such child, they are
					// processed after all children.
					if ((aggregatesProcessed == false) && (band.ProcessAggregatesAfter == false))
					{
						aggregatesProcessed = true;
						ProcessAggregates();
					}
					band.Render();
				}
			}
			if (aggregatesProcessed == false)
			{
				aggregatesProcessed = true;
				ProcessAggregates();
			}
		}

		private void RenderHeader()
		{
			foreach (RegularBandBase band in GetSortedBands(Controls))
			{
				if (band is Header)
				{
					band.Render();
				}
			}
		}

		/// <summary>
		/// Begins propagation mode.
		/// </summary>
		public void StartPropagate()
		{
			navigator.PropogateMode = true;
		}

		/// <summary>
		/// Ends propagation mode.
		/// </summary>
		public void StopPropagate()
		{
			navigator.PropogateMode = false;
		}

		private void Enter()
		{
			Engine.BandEnter(this);
		}

		private void Leave()
		{
			Engine.BandLeave(this);
		}

		private bool renderingChilds = false;

		internal void OnNewPage()
		{
			NewPageRender = true;
			{
				IRegularBand[] bands = GetSortedBands(Controls);
				foreach (RegularBandBase band in bands)
				{
					// Headers that also repeat every column are skipped here, because OnNewColumn
					// renders them.
					if ((renderingChilds == true) &&
						(IsRepeatEveryPage(band) == true) &&
						(IsRepeatEveryColumn(band) == false))
					{
						band.Render();

						Engine.IsClearPage = true;
					}
				}
			}
			NewPageRender = false;
		}

		private static bool IsRepeatEveryPage(ReportControl control)
		{
			Header header = control as Header;
			if ((header != null) && (header.RepeatEveryPage == true))
				return true;
			GroupHeader groupHeader = control as GroupHeader;
			if ((groupHeader != null) && (groupHeader.RepeatEveryPage == true))
				return true;
			return false;
		}

		private static bool IsRepeatEveryColumn(ReportControl control)
		{
			Header header = control as Header;
			if ((header != null) && (header.RepeatEveryColumn == true))
				return true;
			GroupHeader groupHeader = control as GroupHeader;
			if ((groupHeader != null) && (groupHeader.RepeatEveryColumn == true))
				return true;
			return false;
		}

		internal void OnNewColumn()
		{
			NewColumnRender = true;
			{
				IRegularBand[] bands = GetSortedBands(Controls);
				foreach (RegularBandBase band in bands)
				{
					if ((renderingChilds == true)
						&& (IsRepeatEveryColumn(band) == true))
					{
						band.Render();
						Engine.IsClearColumn = true;
					}
				}
			}
			NewColumnRender = false;
		}

		/// <summary>
		/// Gets the value of the specified field from the current data item.
		/// </summary>
		/// <param name="field">The field name.</param>
		/// <returns></returns>
		public virtual object this[string field]
		{
			get
			{
				try
				{
					// The indexer can be read before Render, so a navigator is created on demand.
					if (navigator == null)
						navigator = CreateNavigator();

					return navigator.GetFieldValue(field);
				}
				catch (Exception)
				{
					Engine.Handle(ReportingExceptionBuilder.CanNotFindField(field));
					return null;
				}
			}
		}

		/// <summary>
		/// Occurs when the band is going to get new data. The event handler can substitute <see cref="GetData"/> event with own data.
		/// </summary>
		public event EventHandler GetData;
		/// <summary>
		/// Raises the <see cref="GetData"/> event. 
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnGetData(EventArgs e)
		{
			if (GetData != null)
			{
				try
				{
					GetData(this, e);
				}
				catch (Exception ex)
				{
					Engine.Handle(ReportingExceptionBuilder.UserScriptFailed("GetData", this, ex));
				}
			}
		}
		/// <summary>
		/// Invokes OnGetData for the band.
		/// </summary>
		protected void RaiseGetData()
		{
			OnGetData(EventArgs.Empty);
		}

		/// <summary>
		/// Pass the scripts to the rendering engine.
		/// </summary>
		/// <param name="scripts">The script collection of the current band.</param>
		public override void GetScripts(ScriptInfoCollection scripts)
		{
			base.GetScripts(scripts);
			// A GetData script is registered only when text is present.
			if (getDataScript != string.Empty)
			{
				ScriptInfo script = new ScriptInfo();
				script.Control = this;
				script.EventArgType = typeof(EventArgs);
				script.EventDelegateType = typeof(EventHandler);
				script.EventName = "GetData";
				script.ScriptText = GetDataScript;
				scripts.Add(script);
			}
		}

		/// <summary>
		/// Determines whether the specified control could be inserted into the band as a child.
		/// </summary>
		/// <param name="c">A child band.</param>
		/// <returns>True if the child could be inserted, otherwise - False.</returns>
		public override bool IsValidChild(ReportControl c)
		{
			return c is RegularBandBase;
		}

		private double GetTotal(string name, GetTotalDelegate getTotal)
		{
			DataBandTotalCollection totals = GetTotals();

			// The first total with a matching name wins. An unknown name throws ArgumentException.
			for (int i = 0; i < totals.Count; ++i)
			{
				if (totals[i].Name == name)
					return getTotal(GetGroup(), i);
			}

			throw new ArgumentException(
				String.Format("Aggregate '{0}' is not found", name));
		}

		/// <summary>
		/// Returns total value of the specified group for the current band.
		/// </summary>
		/// <param name="name">The name of the total.</param>
		/// <returns>The aggregated value.</returns>
		public double GetTotal(string name)
		{
			return GetTotal(name, delegate(Group group, int index)
			{
				// Without a current group, this overload throws, while the overload with a default
				// value returns that default.
				if (group != null)
					return group.GetAggregate(index);
				throw new InvalidOperationException("Total is not calculated");
			});
		}

		/// <summary>
		/// Returns total value of the specified group for the current band.
		/// </summary>
		/// <param name="name">The name of the total.</param>
		/// <param name="defaultValue">The value, that will be returned if aggregate function hasn't calculated.</param>
		/// <returns>The aggregated value.</returns>
		public double GetTotal(string name, double defaultValue)
		{
			return GetTotal(name, delegate(Group group, int index)
			{
				if (group != null)
					return group.GetAggregate(index, defaultValue);
				return defaultValue;
			});
		}

		private IAggregateFunction[] runningTotals;

		private void ResetRunningTotals()
		{
			DataBandTotalCollection totals = GetTotals();
			// Fresh aggregate functions are created on every Render, so running totals never carry
			// over between runs. CalculateRunningTotals needs this array to exist first.
			runningTotals = new IAggregateFunction[totals.Count];
			for (int i = 0; i < totals.Count; ++i)
				runningTotals[i] = totals[i].AggregateFunction.CreateFuntion();
		}

		// Calculates running totals
		internal protected void CalculateRunningTotals()
		{
			DataBandTotalCollection totals = GetTotals();
			for (int i = 0; i < totals.Count; ++i)
				runningTotals[i].AddValue(totals[i].Calculate(DataItem));
		}

		private int GetRunningTotalIndex(string name)
		{
			DataBandTotalCollection totals = GetTotals();
			for (int i = 0; i < totals.Count; ++i)
			{
				if (totals[i].Name == name)
					return i;
			}

			throw new ArgumentException(
				String.Format("Aggregate '{0}' is not found", name));
		}

		private double GetRunningTotal(int index)
		{
			return runningTotals[index].GetResult();
		}

		/// <summary>
		/// Returns total value of the specified group for the current data item (band iteration).
		/// </summary>
		/// <param name="name">The name of the total.</param>
		/// <returns>The aggregated value.</returns>
		public double GetRunningTotal(string name)
		{
			return GetRunningTotal(GetRunningTotalIndex(name));
		}

		private double GetRunningTotal(int index, double defaultValue)
		{
			// Returns the default while the aggregate has no valid result yet, for example before
			// any value is added.
			if (runningTotals[index].ValidResult == false)
				return defaultValue;
			return runningTotals[index].GetResult();
		}

		/// <summary>
		/// Returns total value of the specified group for the current data item (band iteration).
		/// </summary>
		/// <param name="name">The name of the total.</param>
		/// <param name="defaultValue">The value, that will be returned if aggregate function hasn't calculated.</param>
		/// <returns>The aggregated value.</returns>
		public double GetRunningTotal(string name, double defaultValue)
		{
			return GetRunningTotal(GetRunningTotalIndex(name), defaultValue);
		}

		private void CalculateRecord()
		{
			// Group items are skipped, so only plain records feed the record and page totals.
			if ((DataItem is Group) == false)
				ProcessRecordCore();
		}

		internal void EnsurePageAggregates()
		{
			if ((DataItem is Group) == false)
				CalculatePageTotals();
		}

		private delegate double GetTotalDelegate(Group group, int index);
	}
}
