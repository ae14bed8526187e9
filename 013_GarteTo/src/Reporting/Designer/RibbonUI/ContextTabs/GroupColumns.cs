using System;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
	/// <summary>
	/// The column layout of a data band: the number of columns and the gap between them. The gap
	/// is shown in the document's measuring unit and stored in the internal unit.
	/// </summary>
	internal class GroupColumns : GroupBase
	{
		KryptonRibbonGroupNumericUpDown _udCount;
		KryptonRibbonGroupNumericUpDown _udGap;
		string propertyCount = "ColumnsCount";
		string propertyGap = "ColumnsGap";

		public GroupColumns(ReportDesigner designer, Type type) : base(designer, type) { }

		protected override KryptonRibbonGroup Create()
		{
			KryptonRibbonGroup group = null;
			// Only types with both properties (the data bands) get the group.
			if (HasProperty(propertyCount) && HasProperty(propertyGap))
			{
				group = new KryptonRibbonGroup();
				group.KeyTipGroup = "C";
				group.Image = RibbonResources.ContentSettings16;
				Localizer.Add(group, "Columns", "TextLine1", "Columns");
				Localizer.Add(group, "Columns", "TextLine2", "");
				group.DialogBoxLauncher = false;

				KryptonRibbonGroupTriple captions = new KryptonRibbonGroupTriple();
				captions.MaximumSize = GroupItemSize.Small;
				group.Items.Add(captions);
				KryptonRibbonGroupTriple inputs = new KryptonRibbonGroupTriple();
				inputs.MaximumSize = GroupItemSize.Small;
				group.Items.Add(inputs);

				KryptonRibbonGroupLabel labelCount = new KryptonRibbonGroupLabel();
				Localizer.Add(labelCount, "Columns.Count", "TextLine1", "Count");
				Localizer.Add(labelCount, "Columns.Count", "TextLine2", "");
				captions.Items.Add(labelCount);
				KryptonRibbonGroupLabel labelGap = new KryptonRibbonGroupLabel();
				Localizer.Add(labelGap, "Columns.Gap", "TextLine1", "Gap");
				Localizer.Add(labelGap, "Columns.Gap", "TextLine2", "");
				captions.Items.Add(labelGap);

				_udCount = new KryptonRibbonGroupNumericUpDown();
				_udCount.KeyTip = "CC";
				_udCount.Maximum = 100;
				_udCount.ValueChanged += delegate { SaveValue(propertyCount, (int)_udCount.Value); };
				inputs.Items.Add(_udCount);

				_udGap = new KryptonRibbonGroupNumericUpDown();
				_udGap.KeyTip = "CG";
				_udGap.Maximum = 2147483647m;
				_udGap.Increment = 0.1m;
				_udGap.DecimalPlaces = 3;
				_udGap.ValueChanged += delegate
				{
					SaveValue(propertyGap, Unit.Convert(Convert.ToDouble(_udGap.Value), _designer.Document.MetricUnit, Unit.InternalUnit));
				};
				inputs.Items.Add(_udGap);
			}
			return group;
		}

		public override void Update()
		{
			// Filling the controls raises ValueChanged; componentInit keeps SaveValue from writing.
			componentInit = true;
			bool same;
			object count = GetOnlyPropertyValue(propertyCount, out same);
			_udCount.Value = same && count != null ? (int)count : 0;
			object gap = GetOnlyPropertyValue(propertyGap, out same);
			_udGap.Value = same && gap != null ? (decimal)Unit.Convert((double)gap, Unit.InternalUnit, _designer.Document.MetricUnit) : 0;
			componentInit = false;
		}
	}
}
