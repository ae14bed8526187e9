/*
 * Builds a two-axis pivot table from a record source: X and Y dimension fields group records into
 * trees of field items, and each fact field is aggregated into its own cell grid. The table is
 * built lazily on the first read of PivotTable, in two passes over the unfiltered records. The
 * first pass builds both dimension trees and keeps each record's path through them. The second
 * casts each fact value to double and adds it to every cell on those paths, which fills the totals
 * as well. Changing the data source, loading a layout or calling Recalculate drops the table, so
 * the next read rebuilds it, and failures are stored on the table's Error rather than thrown.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.IO;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Data.Olap
{
	public class DataCube
	{
		private FieldsCollection xDimensions = new FieldsCollection();
		private FieldsCollection yDimensions = new FieldsCollection();
		private FieldsCollection facts = new FieldsCollection();

		private DataCubeDataSite dataSource;
		private DataPivotTable pivotTable;
		private bool showZeroValues = true;
		private bool showSingleFact = false;
		/// <summary>
		/// n is the number of Y leaves and m the number of X leaves, both set by
		/// BuildDimensionsTree. counter is the running leaf number that SetIndexes hands out.
		/// </summary>
		private int n, m, counter;
		private string caption = String.Empty;

		/// <summary>
		/// Holds one RecordItem per unfiltered record, in navigation order. BuildTable matches them
		/// to the records of its own pass by position.
		/// </summary>
		private ArrayList records;

		public FieldsCollection XDimensions
		{
			get
			{
				return this.xDimensions;
			}
		}

		public FieldsCollection YDimensions
		{
			get
			{
				return this.yDimensions;
			}
		}

		public FieldsCollection Facts
		{
			get 
			{ 
				return facts; 
			}
		}

		public DataCubeDataSite DataSource
		{
            get
            {
                return dataSource;
            }
            set
            {
                // Only a different instance triggers a rebuild; assigning the same source keeps
                // the current table.
                if (dataSource != value)
                {
                    dataSource = value;
                    Recalculate();
                }
            }
        }

		public DataPivotTable PivotTable
		{
            get
            {
                // При обращении к свойству PivotTable новый объект создается только в том случае, если он недоступен.
                if (pivotTable == null)
                    NewPivotTable();
                return pivotTable;
            }
        }

		public bool ShowSingleFact
		{
			get
			{
				return this.showSingleFact;
			}
			set
			{
				this.showSingleFact = value;
			}
		}

		public bool ShowZeroValues
		{
			get
			{
				return showZeroValues;
			}
			set
			{
				showZeroValues = value;
			}
		}

        /// <summary>
        /// a title on the pivot table
        /// </summary>
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		public string Layout
		{
			get
			{
				StringBuilder builder = new StringBuilder();

				// The writer fills builder through a StringWriter, so the returned string is the
				// layout serialized as XML.
				XmlTextWriter w = new XmlTextWriter(new StringWriter(builder));

				DataCubeLayout layout = new DataCubeLayout();

				layout.Update(this);

				XSerializationManager.Write(layout, w);

				return builder.ToString();
			}
			set
			{
				pivotTable = null;

				XmlTextReader reader = new XmlTextReader(new StringReader(value));

				DataCubeLayout layout = (DataCubeLayout) XSerializationManager.Read(reader);

				// The parsed layout is applied to this cube before the table is discarded, so the
				// next PivotTable read builds from the new fields.
				layout.UpdateDataCube(this);

				Recalculate();
			}
		}

		private void NewPivotTable()
		{
            // The new table is stored before building, so the PivotTable reads made during the
            // build return it instead of starting another build.
            pivotTable = new DataPivotTable();
            
            // если таблица фактов пуста, то ничего не делаем
            if (Facts.Count == 0)
            {
                pivotTable.Error = ReportingExceptionBuilder.FactsCollectionIsEmpty();
                return;
            }
            
            BuildDimensionsTree();

            // BuildTable is skipped once navigation or a field has recorded an error, which leaves
            // an empty table carrying that error.
            if (PivotTable.Error == null)
                BuildTable(n, m);
		}

		private void AddError(Field field, Exception e, bool isFilter)
		{
		    // Each call replaces any earlier error, so the table reports the latest one.
		    PivotTable.Error = e;
		}

		private object GetValue(Field field)
		{
            try
            {
                // On a navigation error the item gets an ErrorValue with the localized title and
                // the message. The exception is also recorded, which stops either pass after the
                // current record.
                return dataSource.GetFieldValue(field.Expression);
            }
            catch (DataNavigationException exception)
            {
                string title = Language.CurrentLanguage.GetString(
                    "Reporting.Data.Olap.DataCube", "ErrorFieldItemValue", "Error");
                object value = new FieldItem.ErrorValue(title + ": " + exception.Message);
                AddError(field, exception, false);
                return value;
            }
		}

		private object GetDisplayValue(Field field)
		{
            object value = null;
            try
            {
                value = dataSource.GetFieldValue(field.DisplayExpression);
            }
            catch (DataNavigationException exception)
            {
                string title = Language.CurrentLanguage.GetString(
                    "Reporting.Data.Olap.DataCube", "ErrorFieldItemValue", "Error");
                value = new FieldItem.ErrorValue(title + ": " + exception.Message);
                AddError(field, exception, false);
            }
            return value;
		}

		private object CastType(Field field, object value, Type type)
		{
            // A percent request on an aggregate that cannot give percents is recorded as an error,
            // and the check below then makes this call return 0.0.
            if (field.ShowPercent && !field.Aggregate.CanGetPercent)
            {
                string error =
                    Language.CurrentLanguage.GetString("Reporting.Data.Olap.DataCube",
                                                       "ErrorGetPercent",
                                                       "fact '{0}' can not get percent.");
                AddError(field, new InvalidOperationException(string.Format(error, field.Caption)), false);
            }

            // Once any error is set, every fact value becomes 0.0 instead of being cast.
            if (pivotTable.Error == null)
                try
                {
                    return (double) AtomExp.CastType(value, type);
                }
                catch (Exception e)
                {
                    AddError(field, e, false);
                }
            
            return 0.0d;
		}

		private void BuildDims(
			FieldsCollection dimensions, 
			FieldItem root, 
			FieldItem[] items)
		{
            FieldItem curItem = root;
            // items[0] is always the root and items[i + 1] is the node for dimension i, so the
            // array holds the record's whole path, for example [root, A, A/x] with two dimensions.
            items[0] = root;

            for (int i = 0; i < dimensions.Count; i++)
            {
                Field field = dimensions[i];
                object value = GetValue(field);
                object displayValue = GetDisplayValue(field) ?? value;
                // Children are looked up by grouping value, so records that share values up to a
                // level share that node.
                FieldItem fieldItem = curItem.ChildItems[value];
                
                if (fieldItem == null)
                {
                    if (i == dimensions.Count - 1)
                        fieldItem = new FieldItem(value, displayValue, 0, curItem);
                    else
                    {
                        fieldItem = new FieldItem(value, displayValue, curItem);
                        // Each new inner node gets a total entry for the next dimension, which
                        // its collection keeps as the last child. The last level gets none.
                        fieldItem.ChildItems.Add(new FieldItem(new FieldItem.TotalValue(dimensions[i + 1]), 0, fieldItem));
                    }
                    curItem.ChildItems.Add(fieldItem);
                }
                items[i + 1] = fieldItem;
                curItem = fieldItem;
            }
		}

		private void AddRootTotal(FieldsCollection dimensions, FieldItem root)
		{
			// With no dimensions the root gets a total with a null field, which becomes its only
			// child and so the single row or column.
			root.ChildItems.Add(new FieldItem(new FieldItem.TotalValue(dimensions.Count > 0 ? dimensions[0] : null), 0, root));
		}

		private void BuildDimensionsTree()
		{
            records = new ArrayList();
			
			AddRootTotal(XDimensions, pivotTable.XRoot);

			AddRootTotal(YDimensions, pivotTable.YRoot);
			
			try
			{
                DataSource.StartNavigation();

				while(DataSource.HasMoreItems)
				{
					DataSource.MoveNext();

                    if (!DataSource.IsFiltered())
                    {
                        // Each path array has one slot for the root plus one slot per dimension.
                        RecordItem item = new RecordItem(DataSource.Navigator.Current, xDimensions.Count + 1, yDimensions.Count + 1);
                        records.Add(item);
                        BuildDims(XDimensions, pivotTable.XRoot, item.XItems);
                        BuildDims(YDimensions, pivotTable.YRoot, item.YItems);
                    }

					if(PivotTable.Error != null)
						break;
				};

				DataSource.EndNavigation();
			}
			catch (Exception e)
			{
				PivotTable.Error = e;
			}

			// X indices are counted into m and Y indices into n, which BuildTable passes to
			// FactTable and uses as the second and first index of AddValue.
			counter = 0;
			SetIndexes(pivotTable.XRoot);
			m = counter;
			counter = 0;
			SetIndexes(pivotTable.YRoot);
			n = counter;
		}

		private void SetIndexes(FieldItem item)
		{
			// Leaves are numbered in depth-first order, and an inner node reuses the index of its
			// last child, its total. A root with children A, B and Total gives A 0, B 1, Total 2
			// and root 2, and counter ends at 3.
			if(item.ChildItems == null)
			{
                item.Index = counter++;
				return;
			}

            for(int i = 0; i < item.ChildItems.Count; i++)
            {
                SetIndexes(item.ChildItems[i]);
            }

            item.Index = item.ChildItems[item.ChildItems.Count - 1].Index;
		}

		private void BuildTable(int n, int m)
		{
            FactTable[] factTables = new FactTable[Facts.Count];

            // Создаем массив сводных таблиц по количеству фактов и формируем сводную таблицу.

            for (int i = 0; i < Facts.Count; i++)
                factTables[i] = new FactTable(Facts[i].Aggregate, n, m);

            for(int i = 0; i < Facts.Count; i++)
                pivotTable.AddTable(Facts[i], factTables[i]);

            // В цикле "бежим" по записям основного источника, вычисляем значение факта и добавляем в сводную таблицу.

            DataSource.StartNavigation();
            // This local counter is separate from the field. It walks records in step with the
            // unfiltered rows, which relies on the source yielding the same filtered sequence as
            // in BuildDimensionsTree.
            int counter = 0;
            while (DataSource.HasMoreItems)
            {
                DataSource.MoveNext();
                
                if (DataSource.IsFiltered())
                    continue;

                RecordItem item = (RecordItem) records[counter++];
                for (int i = 0; i < Facts.Count; i++)
                {
                    object value = GetValue(Facts[i]);
                    double className = (double) CastType(Facts[i], value, typeof (double));

                    // Adding the value at every pair of path nodes fills detail, subtotal and
                    // grand total cells at once. With one X dimension holding A and B, a record in
                    // A has the X path [root, A] with indices 2 and 0, so it lands in column 0 and
                    // in total column 2.
                    for (int j = 0; j < item.XItems.Length; j++)
                        for (int k = 0; k < item.YItems.Length; k++)
                            factTables[i].AddValue(item.YItems[k].Index, item.XItems[j].Index, className);
                }

                if (PivotTable.Error != null)
                    break;
            };

            DataSource.EndNavigation();
		}

		/// <summary>
		/// Only discards the table; the rebuild happens on the next PivotTable read.
		/// </summary>
		public void Recalculate()
		{

			this.pivotTable = null;

		}
	}
}
