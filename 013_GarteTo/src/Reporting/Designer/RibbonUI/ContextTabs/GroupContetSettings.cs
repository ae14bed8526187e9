/*
 * Builds a ribbon group that edits the Shift property of Content components and keeps it in step
 * with the selection. Create builds the group, with the numeric box wired to
 * _udShift_ValueChanged. Values are shown in the document's metric unit and stored in the internal
 * unit. Update reads them back the other way while componentInit is set. CopyObjectHelper makes a
 * recursive copy of an object graph through reflection.
 */
using System;
using System.Data;
using System.Text;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Components.Design;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
	class GroupContetSettings: GroupBase
	{
		#region Fields

		KryptonRibbonGroupNumericUpDown _udShift;
		/// <summary>
		/// Last Shift value in the document's metric unit, set both from user edits and from
		/// Update.
		/// </summary>
		double _shift = 0;
        string propertyShift = "Shift";		

		#endregion Fields

		#region Констурктор

		/// <summary>
		/// Конструктор
		/// </summary>
		public GroupContetSettings(ReportDesigner designer, Type type) : base(designer, type) { }

		#endregion Констурктор

		#region Methods

		/// <summary>
		/// Создание группы
		/// </summary>
		protected override KryptonRibbonGroup Create()
		{
			KryptonRibbonGroup group = null;
			// The group is built only for the Content type when it has a Shift property; otherwise
			// Create returns null and _udShift stays unset.
			if (HasProperty(propertyShift) && TypeName == "Content")
			{
				group = new KryptonRibbonGroup();
				group.KeyTipGroup = "S";
                group.Image = RibbonResources.ContentSettings16;
				Localizer.Add(group, "ContentSettings", "TextLine1", "Content");
				Localizer.Add(group, "ContentSettings", "TextLine2", "Settings");

				group.DialogBoxLauncher = false;

				KryptonRibbonGroupTriple tripleShift = new KryptonRibbonGroupTriple();
				tripleShift.MaximumSize = GroupItemSize.Small;
				group.Items.Add(tripleShift);

                KryptonRibbonGroupLabel labelShift = new KryptonRibbonGroupLabel();
				Localizer.Add(labelShift, "ContentSettings.Shift", "TextLine1", "Shift");
				Localizer.Add(labelShift, "ContentSettings.Shift", "TextLine2", "");
				Localizer.Add(labelShift, "ContentSettings.Shift", "ToolTipBody", "Shift");
				tripleShift.Items.Add(labelShift);

				_udShift = new KryptonRibbonGroupNumericUpDown();
				_udShift.KeyTip = "SC";
				_udShift.Maximum = 2147483647m;
				// With three decimal places and a 0.1 step, a value of 1.25 shows as 1.250 and one
				// step up gives 1.350.
				_udShift.Increment = 0.1m;
				_udShift.DecimalPlaces = 3;
				_udShift.ValueChanged += new EventHandler(_udShift_ValueChanged);
				tripleShift.Items.Add(_udShift);
			}
			return group;
		}

		/// <summary>
		/// Иземенение значения Shift
		/// </summary>
		void _udShift_ValueChanged(object sender, EventArgs e)
		{
			_shift = Convert.ToDouble(_udShift.Value);
            // Converts from the display unit to the internal unit before saving, the reverse of
            // the conversion in Update.
            SaveValue(propertyShift, GarteTo.Framework.Drawing.Unit.Convert(Convert.ToDouble(_udShift.Value), _designer.Document.MetricUnit, GarteTo.Framework.Drawing.Unit.InternalUnit));
		}

		/// <summary>
		/// Обновление
		/// </summary>
		public override void Update()
		{
			// componentInit stays true while the box value is set below, because that assignment
			// raises ValueChanged.
			componentInit = true;

			bool invalid = false;
            object propertyValue = GetOnlyPropertyValue(propertyShift, out invalid);
			if (invalid)
			{
                // When the out flag is set, the stored internal-unit value is converted to the
                // document's metric unit for display; otherwise the box shows 0.
                _shift = GarteTo.Framework.Drawing.Unit.Convert((double)propertyValue, GarteTo.Framework.Drawing.Unit.InternalUnit, _designer.Document.MetricUnit);
			}
			else
			{
				_shift = 0;
			}
			_udShift.Value = (decimal)_shift;

			componentInit = false;
		}

		#endregion Methods

	}

	class CopyObjectHelper
	{
		/// <summary>
		/// MemberwiseClone is protected, so it is reached once through reflection and cached for
		/// every call.
		/// </summary>
		static readonly System.Reflection.MethodInfo memberwise_clone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		public static object CopyObject(object obj)
		{
			if ((obj is string))
			{
				object result = string.Copy((string)obj);
				return result;
			}
			// obj must not be null, because GetType is called on it here.
			Type obj_type = obj.GetType();
			if (obj_type.IsValueType == true)
				return obj;

			// copy obj and all its fields
			object retval = memberwise_clone.Invoke(obj, null);

			System.Reflection.FieldInfo[] fields = obj_type.GetFields(
				 System.Reflection.BindingFlags.Instance |
				 System.Reflection.BindingFlags.Public |
				 System.Reflection.BindingFlags.NonPublic);

			foreach (System.Reflection.FieldInfo field in fields)
			{
				object fieldValue = field.GetValue(obj);
				// Null fields are skipped, so they stay null in the shallow clone.
				if (ReferenceEquals(fieldValue, null))
					continue;
				// Each non-null field of the clone is replaced with a recursive copy, so reference
				// members are not shared with the source.
				field.SetValue(retval, CopyObject(fieldValue));
			}

			return retval;
		}
	}
}
