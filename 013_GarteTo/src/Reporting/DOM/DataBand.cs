/*
 * Binds a report band to a named data source, or to a counted range of records when no source is
 * named. When a filter, sort, totals or nested group bands are set, it runs every source record
 * through a GroupEngine and exposes the grouped result as a GroupDataNavigator. CreateNavigator
 * calls PrepareData, which uses FindGroups to collect the chain of nested GroupBands, and
 * GetScripts builds the ProcessRecord handler that fills the event args that pass reads.
 * ProcessRecordCore raises the same event for each rendered record and updates running totals.
 * Per-page totals are gathered in pageTotals and read back through GetPageTotal.
 */
namespace GarteTo.Reporting.DOM
{
	using System;
	using System.CodeDom;

	using System.Drawing.Design;
	using System.Globalization;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Serialization;
    using GarteTo.Framework.Localization;
    using GarteTo.Reporting.Data;
	using GarteTo.Reporting.Data.Olap;
	using GarteTo.Reporting.Rendering;
	using GarteTo.Reporting.DOM.Design;
	using GarteTo.Reporting.Data.Groupping;
	using GarteTo.Reporting.Export;

	/// <summary>
	/// A data containing band.
	/// </summary>
	[ToolboxImage(typeof(DataBand))]
	public class DataBand : DataBandBase
	{
        string dataSource = string.Empty;
        string filterExpression = string.Empty;
        DataBandSortCollection sort = new DataBandSortCollection();
        DataBandTotalCollection totals = new DataBandTotalCollection();
		/// <summary>
		/// Record count for the range navigator; it is used only when DataSource is empty.
		/// </summary>
		int instanceCount = 0;
		/// <summary>
		/// One PageTotal per page number, holding one aggregate function per entry of Totals, in
		/// the same order.
		/// </summary>
		Dictionary<int, PageTotal> pageTotals = new Dictionary<int, PageTotal>();
		/// <summary>
		/// Page numbers already accumulated since the last ClearPageTotalsStatus call, so a page
		/// adds values at most once between clears.
		/// </summary>
		List<int> pageTotalsStatus = new List<int>();
		/// <summary>
		/// Set by PrepareData from the GroupEngine result and returned by GetGroup; it stays null
		/// until a grouped preparation has run.
		/// </summary>
		Data.Groupping.Group rootGroup = null;
		/// <summary>
		/// Null until FindGroups runs; ProcessRecordCore iterates it, so PrepareData or GetScripts
		/// must have filled it first.
		/// </summary>
		internal List<GroupBand> groups = null;

		/// <summary>
		/// Gets or sets a string that contains the name of a table from the data source.
		/// </summary>
        [Category("Data")]
		[XSerializable]
		[DefaultValue("")]
		[Editor(typeof(DataSourceEditor), typeof(UITypeEditor))]
		[LocalizableDescription("Reporting.Descriptions", "DataBandBase.DataSource",
			"Determines the name of the data source assigned to the band.")]
		public string DataSource
		{
			get{return this.dataSource;}
			set{this.dataSource = value;}
		}

		/// <summary>
		/// Only read when DataSource is empty, where it sets how many records the unbound band
		/// produces.
		/// </summary>
		[XSerializable]
		[Category("Data")]
		[DefaultValue(0)]
		[LocalizableDescription("Reporting.Descriptions", "DataBandBase.InstanceCount", "Indicates the total records count for unbound reports.")]
		public int InstanceCount
		{
			get{return this.instanceCount;}
			set{this.instanceCount = value;}
		}

		#region Data

		[DefaultValue("")]
		[Category("Data")]
		[XSerializable]
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
		[LocalizableDescription("Reporting.Descriptions", "DataBand.FilterExpression", "Defines a condition for data displaying")]
		public string FilterExpression
		{
			get{ return filterExpression; }
			set{ filterExpression = value; }
		}

		[Category("Data")]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "DataBand.Sort", "Defines a collection for elements sorting")]
		public DataBandSortCollection Sort
		{
			get{ return sort; }
		}

		[Category("Data")]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "DataBand.Total", "Defines a collection for elements grouping")]
		public DataBandTotalCollection Totals
		{
			get{ return totals; }
		}
		#endregion

		/// <summary>
		/// Prepares the data navigator for this band. 
		/// </summary>
		/// <returns>The data navigator.</returns>
		protected override DataNavigator CreateNavigator()
		{
			DataNavigator result = null;

			DataNavigator prepareNavigator = null;
			// A named source is looked up in the navigation manager, while an empty name falls
			// back to a range navigator of InstanceCount records.
			if (this.DataSource != string.Empty)
			{
				try
				{
					prepareNavigator = Engine.DataNavigationManager.StartNavigator(this.DataSource);
				}
				catch(Exception e)
				{
					// The failure is reported and a zero-record navigator is returned;
					// prepareNavigator stays null, so PrepareData is skipped.
					result = CanNotFindDataSource(e);
				}
			}
			else
			{
				// creates a data navigator for unbound reports.
				prepareNavigator = DataNavigator.CreateRangeNavigator(InstanceCount);
			}

			if (prepareNavigator != null)
			{
				try
				{
					result = PrepareData(prepareNavigator);
				}
				catch(Exception e)
				{
					// A failure while preparing data is reported with the band name, and the band
					// gets zero records so rendering can go on.
					string str = Language.CurrentLanguage.GetString("Reporting.Exceptions", "Can'tPrepare",
						"Can't prepare data for ");
					Engine.Handle(new Exception(str + this.Name, e));
					result = DataNavigator.CreateRangeNavigator(0);
				}
			}
			return result;
		}

		/// <summary>
		/// Used within the rendering engine.
		/// </summary>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		internal override string GetDataListName()
		{
			return this.dataSource;
		}

		private DataNavigator PrepareData(DataNavigator sourceNavigator)
		{
			// A NullNavigator from the manager means the source was missing; it is reported and
			// swapped for a zero-record range navigator.
			if (sourceNavigator is NullNavigator) // if datasource was not found
				sourceNavigator = this.CanNotFindDataSource(null); // use default empty navigator.

			// Groups are collected first because their count decides below whether a grouping pass
			// is needed.
			this.FindGroups();

			// Without a filter, sort, totals or groups, the source navigator is returned unchanged
			// and no grouping pass is made.
			if (this.FilterExpression.Trim() != string.Empty || this.Sort.Count > 0 ||
				this.Totals.Count > 0 || this.groups.Count > 0)
			{
				// The band and every group band point at the source while the pass runs, so
				// expressions run by the ProcessRecord handler read the current source record.
				Navigator = sourceNavigator;

				foreach(GroupBand gb in this.groups)
				{
					gb.Navigator = sourceNavigator;
				}

				DataBandDataLayout dl = new DataBandDataLayout(this);
				GroupEngine ge = new GroupEngine(dl);
				try
				{
					ge.Start();

					while(sourceNavigator.HasMoreItems)
					{
						sourceNavigator.MoveNext();

						// Each record raises ProcessRecord, whose generated script sets PassBy,
						// Sort, Totals and Groups on the args; the args are handed to the layout
						// before the engine takes the record.
						ProcessRecordEventArgs args = new ProcessRecordEventArgs(this);
						OnProcessRecord(args);
						dl.Args = args;
						ge.ProcessElement(sourceNavigator.Current);
					}
				}
				finally
				{
					// The source navigator is ended even if a record throws; Finish and the
					// grouped navigator are only reached when the loop completes.
					Engine.DataNavigationManager.EndNavigator(sourceNavigator);
				}

				ge.Finish();

				this.rootGroup = ge.RootGroup;

				// The grouped navigator is registered under the same data source name, so later
				// lookups by that name, such as in the indexer, resolve to the grouped data.
				DataNavigator result = new GroupDataNavigator(this.rootGroup);
				
				string tag = this.DataSource;
				this.Engine.DataNavigationManager.StartNavigator(tag, result);

				return result;
			}
			return sourceNavigator;
		}

		private DataNavigator CanNotFindDataSource(Exception exc)
		{
			this.Engine.Handle(ReportingExceptionBuilder.CanNotFindDataSourceFor(this, DataSource, exc));
			return DataNavigator.CreateRangeNavigator(0);
		}

		private void FindGroups()
		{
			this.groups = new List<GroupBand>();
			this.FindGroupsCore(this);
		}

		/// <summary>
		/// Walks downward one level at a time, allowing at most one GroupBand per level and
		/// recursing into it. For a DataBand holding group A, which holds group B, groups becomes
		/// [A, B]; two GroupBands at one level throw.
		/// </summary>
		private void FindGroupsCore(DataBandBase band)
		{
			GroupBand foundGB = null;
			foreach(ReportControl rc in band.Controls)
			{
				GroupBand gb = rc as GroupBand;
				if (gb != null)
				{
					if (foundGB == null)
					{
						foundGB = gb;
						this.groups.Add(foundGB);
					}
					else
					{
						string message = Language.CurrentLanguage.GetString("Reporting.Exceptions", "BandCanContainOnlyOneGroupBand"
							, "Band can contain only one GroupBand");
						throw new Exception(message);
					}
				}
			}

			if (foundGB != null)
			{
				this.FindGroupsCore(foundGB);
			}
		}

		/// <summary>
		/// Gets caption of the section. It is an internal method.
		/// </summary>
		/// <returns>Caption of the section.</returns>
		protected override string GetSectionCaption()
		{
			// The caption gets two leading spaces and, when a source is set, a localized
			// "DataSource = name" suffix after the base caption.
			string result = "  ";
			if (dataSource != string.Empty)
			{
				result += Language.CurrentLanguage.GetString("Reporting.CommonStrings", "DataSource",
					"DataSource") + " = " + this.dataSource;
			}
			return base.GetSectionCaption() + result;
		}

		#region ProcessRecord

		/// <summary>
		/// Occurs when row data has become available.
		/// </summary>
		public event EventHandler<ProcessRecordEventArgs> ProcessRecord;

		/// <summary>
		/// Raises a ProcessRecord event.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>
		protected virtual void OnProcessRecord(ProcessRecordEventArgs e)
		{
			if (ProcessRecord != null)
				ProcessRecord(this, e);
		}
		#endregion

		/// <summary>
		/// Adds scripts for the band.
		/// </summary>
		/// <param name="scripts">scripts</param>
		public override void GetScripts(ScriptInfoCollection scripts)
		{
			// The generated handler body is "e.PassBy = filter;" when a filter is set, followed by
			// "if (e.PassBy) { ... }" holding the sort, total and group assignments. So records
			// rejected by the filter skip those assignments. Without a filter, no PassBy
			// assignment is emitted.
			base.GetScripts (scripts);

			ScriptInfo script = new ScriptInfo();
			script.Control = this;
			script.EventArgType = typeof(ProcessRecordEventArgs);
			script.EventDelegateType = typeof(EventHandler<ProcessRecordEventArgs>);
			script.EventName = "ProcessRecord";

			CodeStatementCollection st = new CodeStatementCollection();

			if (this.filterExpression.Trim() != string.Empty)
			{
				CodeAssignStatement st2 = new CodeAssignStatement();
				st2.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma("FilterExpression");
				st2.Left =
					new CodePropertyReferenceExpression(
					new CodeArgumentReferenceExpression("e"),
					"PassBy");
				// The filter text is inserted as a raw snippet, so it must be a valid boolean
				// expression in the script language.
				st2.Right = new CodeSnippetExpression(this.filterExpression);
				st.Add(st2);
			}

			CodeConditionStatement conditionStatement =
				new CodeConditionStatement();
			conditionStatement.Condition = new CodePropertyReferenceExpression(
				new CodeArgumentReferenceExpression("e"),
				"PassBy");

			CodeStatementCollection dbExprs = conditionStatement.TrueStatements;
			if (this.Sort.Count > 0)
			{
				foreach(DataBandSort item in this.Sort)
				{
					CodeAssignStatement st3 = new CodeAssignStatement();

                    // The index ties each generated assignment to e.Sort at the same position and
                    // names "Sort[i].Expression" in error info.
                    int sortIndex = this.Sort.IndexOf(item);
					st3.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma(
                        string.Format(CultureInfo.InvariantCulture, "Sort[{0}].Expression", sortIndex));
					
					CodeExpression left = new CodeIndexerExpression(
						new CodePropertyReferenceExpression(
						    new CodeArgumentReferenceExpression("e"),
						    "Sort"),
						    new CodePrimitiveExpression(sortIndex));

					st3.Left = new CodePropertyReferenceExpression(left, "Value");
					st3.Right = new CodeSnippetExpression(item.Expression);
					dbExprs.Add(st3);
				}
			}

			if (this.Totals.Count > 0)
			{
				foreach(DataBandTotal item in this.Totals)
				{
					CodeAssignStatement st3 = new CodeAssignStatement();
                    // Same pattern as sorting: total i assigns e.Totals[i].Value and reports
                    // errors as "Totals[i].Expression".
                    int totalIndex = this.Totals.IndexOf(item);
					st3.LinePragma = ScriptGenerator.ErrorInfo.GetStatementLinePragma(
                        string.Format(CultureInfo.InvariantCulture, "Totals[{0}].Expression", totalIndex));

					CodeExpression left = new CodeIndexerExpression(
						new CodePropertyReferenceExpression(
						new CodeArgumentReferenceExpression("e"),
						"Totals"),
                        new CodePrimitiveExpression(totalIndex));

					st3.Left = new CodePropertyReferenceExpression(left, "Value");
					st3.Right = new CodeSnippetExpression(item.Expression);
					dbExprs.Add(st3);
				}
			}

			// Events for groups expressions
			this.FindGroups();
			if (this.groups.Count > 0)
			{
				foreach(GroupBand group in this.groups)
				{
					CodeAssignStatement groupExpr = new CodeAssignStatement();
                    groupExpr.LinePragma = new CodeLinePragma("@$" + group.Name + "$GroupExpression", 1);

					CodeExpression left = new CodeIndexerExpression(
						new CodePropertyReferenceExpression(
						    new CodeArgumentReferenceExpression("e"),
						    "Groups"),
						    new CodePrimitiveExpression(this.groups.IndexOf(group)));

					groupExpr.Left = new CodePropertyReferenceExpression(left, "Group");
					groupExpr.Right = new CodeSnippetExpression(group.GroupExpression);
					dbExprs.Add(groupExpr);
                    // A group's sort assignment is emitted only when its SortExpression is not
                    // blank; the group assignment is always emitted.
                    if (group.SortExpression.Trim() != string.Empty)
                    {
                        CodeAssignStatement sortExpr = new CodeAssignStatement();
                        sortExpr.LinePragma = new CodeLinePragma("@$" + group.Name + "$SortExpression", 1);

                        sortExpr.Left = new CodePropertyReferenceExpression(left, "Sort");
                        sortExpr.Right = new CodeSnippetExpression(group.SortExpression);
                        dbExprs.Add(sortExpr);
                    }

				}
			}
			// The conditional block is added last, after the optional PassBy assignment, so the
			// filter runs before the other expressions.
			st.Add(conditionStatement);
			
			script.Statements = st;

			scripts.Add(script);
		}

        /// <summary>
        /// Gets a root group of the data.
        /// </summary>
        /// <returns>Root group.</returns>
		protected override Data.Groupping.Group GetGroup()
		{
			return this.rootGroup;
		}

        /// <summary>
        /// Gets totals of the data band rows.
        /// </summary>
        /// <returns>Collection of totals.</returns>
		protected override DataBandTotalCollection GetTotals()
		{
			return this.Totals;
		}

        /// <summary>
        /// Processes single band record. It is called once for a single band processing.
        /// </summary>
		protected internal override void ProcessRecordCore()
		{
			// Runs once per rendered record: the event refreshes the args, then running totals
			// update for this band and then for each collected group band.
			ProcessRecordEventArgs args = new ProcessRecordEventArgs(this);
			this.OnProcessRecord(args);

			this.CalculateRunningTotals();

			foreach (GroupBand gb in this.groups)
			{
				gb.CalculateRunningTotals();
			}
		}

		internal override void ClearPageTotalsStatus()
		{
			this.pageTotalsStatus.Clear();
		}

        /// <summary>
        /// Used for second pass mode for the totals calculation.
        /// </summary>
		private void CalculatePageTotalsInternal()
		{
			// Accumulation happens only when Engine.IsDoublePass is false and there is at least
			// one total.
			if (this.Totals.Count > 0 && !this.Engine.IsDoublePass)
			{
				int pageNumber = this.Engine.PageNumber;

				// Example: two totals on page 3. The first call creates a PageTotal with two
				// functions and adds one value to each. Later calls on page 3 do nothing until
				// ClearPageTotalsStatus, after which the next call adds to the same functions.
				if (!this.pageTotalsStatus.Contains(pageNumber))
				{
					this.pageTotalsStatus.Add(pageNumber);

					PageTotal total = null;
					// An existing PageTotal is reused across clears; functions are created once
					// per page, one for each total.
					if (this.pageTotals.ContainsKey(pageNumber))
					{
						total = this.pageTotals[pageNumber];
					}
					else
					{
						total = new PageTotal();
						this.pageTotals.Add(pageNumber, total);
						total.Funcs = new IAggregateFunction[this.Totals.Count];
						for(int i = 0; i < this.Totals.Count; i ++)
						{
							total.Funcs[i] = this.Totals[i].AggregateFunction.CreateFuntion();
						}
					}

					for(int i = 0; i < this.Totals.Count; i ++)
					{
						// Each total is computed on the current DataItem and fed to its own
						// aggregate function.
						total.Funcs[i].AddValue(this.Totals[i].Calculate(this.DataItem));
					}
				}
			}
		}

		internal override void CalculatePageTotals()
		{
			this.CalculatePageTotalsInternal();
		}

		private double GetPageTotal(int index, int pageNumber)
		{
			// Pages that were never accumulated yield 0 instead of failing.
			if (this.pageTotals.ContainsKey(pageNumber))
			{
				PageTotal total = pageTotals[pageNumber];
				return total.Funcs[index].GetResult();
			}
			else
			{
				return 0;
			}
		}

        /// <summary>
        /// Gets second pass mode for the totals calculation.
        /// </summary>
        /// <param name="name">Total name.</param>
        /// <param name="pageNumber">Page number.</param>
        /// <returns>Value.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public double GetPageTotal(string name, int pageNumber)
		{
			// Returns 0 whenever the engine is not in double-pass mode.
			if (!this.Engine.IsDoublePass)
				return 0;
			for(int i = 0; i < this.Totals.Count; i ++)
			{
				// Names are compared exactly and the first matching total wins; an unknown name
				// throws below.
				if (this.Totals[i].Name == name)
				{
					return GetPageTotal(i, pageNumber);
				}
			}
			throw new Exception("Can't find aggregate");
		}

        /// <summary>
        /// Gets second pass mode for the totals calculation.
        /// </summary>
        /// <param name="index">Total index.</param>
        /// <returns>Value.</returns>
		private double GetPageTotal(int index)
		{
			// Uses the engine's current page number.
			return GetPageTotal(index, this.Engine.PageNumber);
		}

        /// <summary>
        /// Gets second pass mode for the totals calculation.
        /// </summary>
        /// <param name="name">Total name.</param>
        /// <returns>Value.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public double GetPageTotal(string name)
		{
			return GetPageTotal(name, this.Engine.PageNumber);
		}

        /// <summary>
        /// Gets named value.
        /// </summary>
        /// <param name="field"></param>
        /// <returns>Value.</returns>
		public override object this[string field]
		{
			get
			{
				object result;
				// Only while the band navigates grouped data and has an engine is the field read
				// through the navigation manager, using a path built from DataSource and the
				// field. Otherwise the base indexer answers.
				if (Navigator != null && Navigator is GroupDataNavigator && this.Engine != null)
				{
                    try
                    {
                        result = Engine.DataNavigationManager.GetNavigator(
                            DataNavigationManager.CombinePathItem(this.DataSource, field)).Current;
                    }
                    catch (Exception)
                    {
                        // A failed field lookup is reported to the engine and yields null instead
                        // of throwing.
                        Engine.Handle(ReportingExceptionBuilder.CanNotFindField(field));
                        result = null;
                    }
				}
                else
                    return base[field];
				return result;
			}
		}
	}
}
