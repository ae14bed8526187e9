/*
 * Design-time collection editor that creates new items of whatever value type the edited series'
 * view reports. EditValue records that type before opening the base editor, and
 * CreateCollectionItemType and CreateInstance then rely on it, so it must run first. When no view
 * type is found, it falls back to SeriesValue.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Model;

namespace GarteTo.Charts.Design
{
	/// <summary>
	/// CollectionEditor for SeriesValueCollection
	/// </summary>
	internal class SeriesValueCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Kept between edits. When the instance is not a Series, the type from an earlier edit is
		/// reused.
		/// </summary>
		Type seriesValueType;

		public SeriesValueCollectionEditor(Type type) : base(type)
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			SeriesValueCollection coll = (SeriesValueCollection)value;

			if (context.Instance is Series)
			{
				Series series = (Series)context.Instance;
				if (series.View != null)
					seriesValueType = series.View.GetSeriesValueType();
			}

			if (seriesValueType == null)
				seriesValueType = typeof(SeriesValue);

			return base.EditValue (context, provider, value);
		}
		protected override Type CreateCollectionItemType()
		{
			return seriesValueType;
		}
	
		/// <summary>
		/// The type argument is ignored in favour of seriesValueType. The created object must
		/// derive from SeriesValueBase or the cast throws.
		/// </summary>
		protected override object CreateInstance(Type type)
		{
			SeriesValueBase item =
				(SeriesValueBase)Activator.CreateInstance(seriesValueType);

			return item;
		}
	
	}
}
