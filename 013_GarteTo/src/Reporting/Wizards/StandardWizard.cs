/*
 * Builds a standard report template from the wizard settings: each configured data section becomes
 * a data band, optionally split into columns, holding a header, nested group bands, detail rows
 * and footers with totals. CreateDataBands drives the build. CreateDataSection scales field widths
 * to one column, registers totals on the band, and then AddGroupSection recurses through the
 * groups, placing detail rows and nested data sections at the innermost level. AddSection stacks
 * each section below the band's current height and grows the band, so the order of the Add calls
 * is the order on the page. Fields are laid out either as a list (one column per field) or as
 * cards (one title/value row per field).
 */
namespace GarteTo.Reporting.Wizards { 
	using System;
	using System.Collections;
	using GarteTo.Framework;
	using GarteTo.Framework.Drawing;
	using GarteTo.Framework.Serialization;
	using GarteTo.Reporting.Data.Olap;
	using GarteTo.Reporting.DOM;
	using GarteTo.Reporting.Designer;

	[WizardName("Standard Report")]
	public class StandardWizard : CommonWizard {
		/// <summary>
		/// Number of page columns for every top-level data band; it is also the divisor when
		/// CreateDataSection computes the width of one column.
		/// </summary>
		int columnsCount = 1;
		/// <summary>
		/// Gap between columns in the wizard's MeasureUnit; it is converted to internal units
		/// wherever it is used.
		/// </summary>
		float columnsGap;
		DataWizardInfoCollection dataSections = new DataWizardInfoCollection();
		Hashtable aggregateBands = new Hashtable();

		[XSerializable]
		[System.ComponentModel.DefaultValue(1)]
		public int ColumnsCount {
			get { return columnsCount; }
			set { columnsCount = value; }
		}

		[XSerializable]
		[System.ComponentModel.DefaultValue(0f)]
		public float ColumnsGap {
			get { return columnsGap; }
			set { columnsGap = value; }
		}

		[XSerializable]
		public DataWizardInfoCollection DataSections	{
			get { return dataSections; }
		}	

		public override System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form owner, IReportDesignerService rds) {
			// The form is disposed once the modal dialog returns; its result is passed back to the
			// caller.
			using (StandardWizardForm form = new StandardWizardForm(this, rds)) {
				return form.ShowDialog(owner);
			}
		}

		protected override DOM.Document InternalBuildTemplate() {
			return base.InternalBuildTemplate();
		}

		protected override void CreateDataBands() {
			// Gives top-level sections the postfixes "1", "2", … in order; nested sections append
			// "_n" to these.
			int id = 1;
			foreach (DataWizardInfo dataSection in DataSections) {
				DataBand dataBand = CreateDataSection(dataSection, Convert.ToString(id++), 1);
				dataBand.ColumnsCount = columnsCount;
				// The gap is stored in MeasureUnit but the band needs internal units, so it is
				// converted here, in the same way as in CreateDataSection's width formula.
				dataBand.ColumnsGap = Unit.Convert(ColumnsGap, MeasureUnit, Unit.InternalUnit);

				AddBand(dataBand, dataBand.Size.Height);
			}
		}
		#region Small private methods

		DataBand CreateDataSection(DataWizardInfo dataSection, string postfix, int level) {
			DataBand dataBand = new DataBand();
			dataBand.DataSource = dataSection.DataSource;
			dataBand.Name = CheckName("dataBand" + postfix);

			VectorRectangle r = Page.GetInternalRectangle();
			// The width of one column is what remains of the page after the gaps between columns.
			// Example: width 1000, gap 20, 3 columns gives (1000 − 20·2) / 3 = 320.
			double totalWidth = (r.Width - Unit.Convert(ColumnsGap, MeasureUnit, Unit.InternalUnit) * (columnsCount - 1)) / columnsCount;

			double totalColumnWidth = 0;
			foreach (FieldWizardInfo field in dataSection.Fields) {
				totalColumnWidth += field.Width;
				// Totals are registered on this outer DataBand only; group footers further down
				// refer to them by the same names.
				if (field.AggregateType != WizardAggregateType.None) {
					AddAggregateField(dataBand, field);
				}
			}
			// This scale factor stretches or shrinks the field widths so that together they fill
			// one column. Example: fields 100 and 60 in a 320-wide column give widthK = 320 / 160
			// = 2.
			double widthK = totalWidth / totalColumnWidth;

			// Only the list layout gets a column-title header; in the card layout, each detail row
			// carries its own title.
			if (dataSection.LayoutType == DataLayoutType.List) {
				AddHeader(dataBand, postfix, widthK, dataSection.Fields, level);
			}

			AddGroupSection(dataSection, postfix, level, totalWidth, widthK, dataBand, 0, dataSection.LayoutType);
			AddFooter(dataBand, postfix, widthK, totalWidth, dataSection.Fields, level, dataSection.LayoutType);

			return dataBand;
		}

		private void AddCardDetails(DataWizardInfo dataSection, string postfix, int level, DOM.DataBandBase dataBand, double totalWidth) {
			double left = Page.Margins.Left;
			// Each card row splits the column in half, with the field title on the left and the
			// bound value on the right, starting at fieldValueLeft.
			double fieldWidth = totalWidth / 2;
			double fieldValueLeft = Page.Margins.Left + fieldWidth;

			foreach (FieldWizardInfo field in dataSection.Fields) {
				Detail detail = new Detail();
				detail.Name = CheckName("detail" + postfix + "_" + field.DataMember);
				AddTextBox(detail, detail.Name + "_title", field.Title, "", new VectorRectangle(left, 0, fieldWidth, Step).Quant(Step, Step));
				// A field without a DataMember still gets an empty value box, so every row keeps
				// the same title/value shape.
				if (field.DataMember != "")
					AddTextBox(detail, detail.Name + "_value", "", "GetData(\"" + field.DataMember + "\")", new VectorRectangle(fieldValueLeft, 0, fieldWidth, Step).Quant(Step, Step));
				else
					AddTextBox(detail, detail.Name + "_value", "", "", new VectorRectangle(fieldValueLeft, 0, fieldWidth, Step).Quant(Step, Step));
				AddDetail(dataBand, detail, Step);
			}
		}

		private void AddGroupSection(DataWizardInfo dataSection, string postfix, int level, double totalWidth, double widthK, DataBandBase dataBand, int groupLevel, DataLayoutType layoutType) {
			// The recursion stops once every group has been wrapped. The innermost band receives
			// the detail rows and any nested data sections.
			if (groupLevel == dataSection.Groups.Count) {
				if (layoutType == DataLayoutType.List) {
					AddDetail(dataBand, postfix, widthK, dataSection.Fields);
				} else {
					AddCardDetails(dataSection, postfix, level, dataBand, totalWidth);
				}
				// Nested sections sit one level deeper than these details. With no groups, a
				// top-level section calls this with level 2, so its nested section is built at
				// level 3.
				CreateNestedSections(dataSection, dataBand, postfix, level + 1);
			} else {
				GroupWizardInfo group = dataSection.Groups[groupLevel];

				GroupBand groupBand = new GroupBand();
				groupBand.Name = CheckName("groupBand" + postfix);
				groupBand.GroupExpression = group.GetResultExpression();

				// The header, the inner content and then the footer are added in this order
				// because AddSection stacks them top to bottom. The group band is added to its
				// parent only after it is filled, so its final height is known.
				AddGroupHeader(groupBand, postfix, group, totalWidth, level + 1);
				AddGroupSection(dataSection, postfix, level + 1, totalWidth, widthK, groupBand, groupLevel + 1, layoutType);

				AddFooter(groupBand, postfix, widthK, totalWidth, dataSection.Fields, level + 1, layoutType);
				AddSection(dataBand, groupBand, groupBand.Size.Height);
			}
		}

		/// <summary>
		/// Linear search by name that returns null when nothing matches. AddAggregateField uses it
		/// to avoid adding a second total for the same field and aggregate.
		/// </summary>
		DataBandTotal FindTotal(DataBandTotalCollection list, string name) {
			foreach (DataBandTotal total in list) {
				if (total.Name == name) return total;
			}
			return null;
		}

		AggregateFunctionFactory GetFunction(WizardAggregateType aggType) {
			switch (aggType) {
				case WizardAggregateType.Avg:
					return new AggregateFunctionFactory.Avg();
				case WizardAggregateType.Count:
					return new AggregateFunctionFactory.Count();
				case WizardAggregateType.Max:
					return new AggregateFunctionFactory.Max();
				case WizardAggregateType.Min:
					return new AggregateFunctionFactory.Min();
				case WizardAggregateType.Sum:
					return new AggregateFunctionFactory.Sum();
				case WizardAggregateType.StandardDeviation:
					return new AggregateFunctionFactory.StandardDeviation();
				case WizardAggregateType.EstimateOfStandardDeviation:
					return new AggregateFunctionFactory.EstimateOfStandardDeviation();
				case WizardAggregateType.Variance:
					return new AggregateFunctionFactory.Variance();
				case WizardAggregateType.EstimateOfVariance:
					return new AggregateFunctionFactory.EstimateOfVariance();
				case WizardAggregateType.Median:
					return new AggregateFunctionFactory.Median();
				case WizardAggregateType.Skewness:
					return new AggregateFunctionFactory.Skewness();
				case WizardAggregateType.Kurtosis:
					return new AggregateFunctionFactory.Kurtosis();
				default:
					// Any value not listed here, including None, throws. AddAggregateField only
					// calls this for fields whose aggregate is not None.
					throw ExceptionBuilder.NotImplementedFor(aggType.ToString());
			}
		}

		string GetTotalName(FieldWizardInfo field) {
			// The name joins the member and aggregate names, e.g. "Amount" + "Sum" →
			// PrepareName("AmountSum"). The footers use the same name in GetTotal.
			return PrepareName(field.DataMember + field.AggregateType.ToString());
		}

		void AddAggregateField(DataBand dataBand, FieldWizardInfo field) {
			if (field.AggregateType != WizardAggregateType.None) {
				string name = GetTotalName(field);
				DataBandTotal total = FindTotal(dataBand.Totals, name);

				if (total == null) {
					total = new DataBandTotal();
					total.Name = name;
					// A Count total uses the constant 1 instead of the field's value, so it does
					// not read the field's data.
					total.Expression = (field.AggregateType == WizardAggregateType.Count) ? "1" : "GetData(\"" + field.DataMember + "\")";
					total.AggregateFunction = GetFunction(field.AggregateType);

					dataBand.Totals.Add(total);
				}
				// The table is cleared before each insert, so it holds at most the most recently
				// registered field.
				aggregateBands.Clear();
				aggregateBands.Add(field, dataBand);
			}
		}

		private string HeaderFooterStyle(int level) {
			// Levels 1 to 3 map to HeaderFooter1 to HeaderFooter3, and any deeper level reuses
			// HeaderFooter3.
			return (level > 3) ? "HeaderFooter3" : "HeaderFooter" + Convert.ToString(level);
		}
		Header AddHeader(DataBandBase band, string postfix, double widthK, FieldWizardInfoCollection fields, int level) {
			Header header = new Header();
			AddDetail(band, header, Step);
			header.Name = CheckName("header" + postfix);
			header.StyleName = HeaderFooterStyle(level);

			double left = Page.Margins.Left;
			foreach (FieldWizardInfo field in fields) {
				VectorRectangle r = new VectorRectangle(left, 0, field.Width * widthK, Step);
				VectorRectangle rq = r.Quant(Step, Step);

				AddTextBox(header, header.Name + "_" + field.DataMember, field.Title, "", rq);
				// The left edge moves by the width of the snapped box, not the raw width. Each box
				// therefore starts where the previous one ends, and the headers line up with the
				// detail and footer boxes built the same way.
				left += rq.Width;
			}

			return header;
		}

		Header AddGroupHeader(DataBandBase band, string postfix, GroupWizardInfo group, double totalWidth, int level) {
			Header header = new Header();
			AddDetail(band, header, Step);
			header.Name = CheckName("header" + postfix);
			header.StyleName = HeaderFooterStyle(level);

			// A group header spans the full column width and shows the group member's current
			// value.
			VectorRectangle r = new VectorRectangle(Page.Margins.Left, 0, totalWidth, Step);
			VectorRectangle rq = r.Quant(Step, Step);

			header.Bounds = rq;

			string expression = "GetData(\"" + group.DataMember + "\")";
			AddTextBox(header, header.Name + "_" + group.DataMember, "", expression, rq);

			return header;
		}

		string TotalExpression(FieldWizardInfo field, string additional) {
			// Both callers in this class pass an empty suffix, so the result is just
			// GetTotal("name").
			return "GetTotal(\"" + GetTotalName(field) + "\")" + (!string.IsNullOrEmpty(additional) ? "+" + additional : "");
		}

		void AddFooter(DataBandBase band, string postfix, double widthK, double totalWidth, FieldWizardInfoCollection fields, int level, DataLayoutType layoutType) {
			if (layoutType == DataLayoutType.List) {
				AddFooterListLayout(band, postfix, widthK, fields, level);
			} else {
				AddFooterCardLayout(band, postfix, totalWidth, fields, level);
			}
		}

		private void AddFooterCardLayout(DataBandBase band, string postfix, double totalWidth, FieldWizardInfoCollection fields, int level) {
			// The card layout gives each aggregated field its own full-width footer row. Fields
			// without an aggregate produce no footer.
			foreach (FieldWizardInfo field in fields) {
				if (field.AggregateType != WizardAggregateType.None) {
					Footer footer = new Footer();
					AddDetail(band, footer, Step);
					footer.Name = CheckName("footer" + postfix);
					footer.StyleName = HeaderFooterStyle(level);

					string expression = TotalExpression(field, "");
					AddTextBox(footer, footer.Name + "_Text", "", expression, new VectorRectangle(Page.Margins.Left, 0, totalWidth, Step).Quant(Step, Step));
				}
			}
		}

		private void AddFooterListLayout(DataBandBase band, string postfix, double widthK, FieldWizardInfoCollection fields, int level) {
			Footer footer = new Footer();
			footer.Name = CheckName("footer" + postfix);
			footer.StyleName = HeaderFooterStyle(level);

			double left = Page.Margins.Left;
			bool hasFooter = false;
			// The left edge advances for every field, including fields without an aggregate, so
			// each total sits under its own column.
			foreach (FieldWizardInfo field in fields) {
				VectorRectangle r = new VectorRectangle(left, 0, field.Width * widthK, Step);
				VectorRectangle rq = r.Quant(Step, Step);

				if (field.AggregateType != WizardAggregateType.None) {
					string expression = TotalExpression(field, "");
					AddTextBox(footer, footer.Name + "_" + field.DataMember + "_Text", "", expression, rq);
					hasFooter = true;
				}
				left += rq.Width;
			}
			// The footer row is attached only if at least one field has a total, which avoids an
			// empty row.
			if (hasFooter) AddDetail(band, footer, Step);
		}

		Detail AddDetail(DataBandBase band, string postfix, double widthK, FieldWizardInfoCollection fields) {
			Detail detail = new Detail();
			AddDetail(band, detail, Step);
			detail.Name = CheckName("detail" + postfix);

			double left = Page.Margins.Left;
			foreach (FieldWizardInfo field in fields) {
				VectorRectangle r = new VectorRectangle(left, 0, field.Width * widthK, Step);
				VectorRectangle rq = r.Quant(Step, Step);

				string expression = field.DataMember;
				// An empty DataMember is left as an empty expression, so AddTextBox adds no data
				// binding for that box.
				if(expression != string.Empty) expression = "GetData(\"" + field.DataMember + "\")";
				AddTextBox(detail, detail.Name + "_" + field.DataMember, "", expression, rq);
				left += rq.Width;
			}

			return detail;
		}

		void CreateNestedSections(DataWizardInfo dataSection, DataBandBase dataBand, string postfix, int level) {
			int id = 1;
			foreach (DataWizardInfo nestedSection in dataSection.NestedSections) {
				DataBand band = CreateDataSection(nestedSection, postfix + "_" + Convert.ToString(id++), level + 1);

				dataBand.Controls.Add(band);
				// This is positioned like AddSection, but it uses the nested band's own
				// accumulated height, which is only known after the band has been built.
				band.Bounds = new VectorRectangle(0, Gap + dataBand.Size.Y, Page.Size.Width, band.Size.Height);
				dataBand.Size += new Vector(0, band.Size.Height + Gap);
			}
		}

		void AddSection(DataBandBase band, Section section, double height) {
			band.Controls.Add(section);
			// Each section goes Gap below the band's current height, and the band grows by height
			// + Gap. Example: height 0, Gap 2, section height 4 gives y = 2 and band height 6, so
			// the next section starts at y = 8.
			section.Bounds = new VectorRectangle(0, Gap + band.Size.Y, Page.Size.Width, height);
			band.Size += new Vector(0, height + Gap);
		}

		void AddDetail(DataBandBase band, DetailBase detail, double height) {
			// The section starts at a fifth of the requested height, and CanGrow/CanShrink let it
			// resize to its content when the report runs.
			AddSection(band, detail, height / 5);
			detail.CanGrow = true;
			detail.CanShrink = true;
		}

		TextBox AddTextBox(DetailBase band, string name, string text, string expression, VectorRectangle bounds) {
			TextBox tb = new TextBox();
			tb.Name = CheckName(name);
			tb.Text = text;
			// Static text and a data binding are used as alternatives: callers pass either a title
			// with an empty expression, or an empty text with an expression.
			if(expression != string.Empty)
				tb.DataBindings.Add(new ReportDataBinding("Value", expression));
			tb.CanShrink = tb.CanGrow = tb.GrowToBottom = true;
			tb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			tb.Bounds = bounds;

			band.Controls.Add(tb);
			return tb;
		}
		#endregion
	}
}
