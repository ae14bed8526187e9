/*
 * Converts an Instrument into a Chart. ConvertFrom first makes a deep copy of the instrument by
 * serializing it to XML and reading it back. It then adds the copy's elements, parameters and
 * styles to a new Chart and copies its settings one property at a time. Any other source goes to
 * the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts.Design
{
	internal class ChartConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only Instrument sources are claimed here; the base decides for every other type.
			if (sourceType == typeof(Instrument )) 
				return true;
			return base.CanConvertFrom (context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			Instrument instr = value as Instrument;
			if (instr != null)
			{
				// Work on the copy so that the new chart is given the copy's element objects, not
				// the caller's.
				instr = Clone(instr);
				Chart chart = new Chart();
				Copy(chart.Elements, instr.Elements);
				Copy(chart.Parameters, instr.Parameters);
				Copy(chart.Styles, instr.Styles);
				
				chart.Active = instr.Active;
				chart.BreakEventsBubbling = instr.BreakEventsBubbling;
				chart.DataContext = instr.DataContext;
				chart.Enabled = instr.Enabled;
				chart.Fill = instr.Fill;
				chart.Bevel = instr.Bevel;
				chart.Focused = instr.Focused;
				chart.GridStep = instr.GridStep;
				chart.MeasureUnit = instr.MeasureUnit;
				chart.Name = instr.Name;
				chart.RecalculateAll = instr.RecalculateAll;
				chart.Visible = instr.Visible;
				chart.ShowGrid = instr.ShowGrid;
				chart.Size = instr.Size;
				chart.Smooth = instr.Smooth;
				chart.SnapToGrid = instr.SnapToGrid;
				chart.Stroke = instr.Stroke;
				chart.Style = instr.Style;
				
				return chart;
			}
			
			return base.ConvertFrom(context, culture, value);
		}

		private void Copy(IList target, IList source)
		{
			// Snapshot every source item before the first Add, so adding to target cannot alter
			// what is still to be read from source.
			object[] items = new object[source.Count];
			for(int i=0; i<items.Length; i++) 
			{
				items[i] = source[i];
			}

			for(int i=0; i<items.Length; i++) 
			{
				target.Add(items[i]);
			}
		}

		private Instrument Clone(Instrument instr)
		{			
			StringBuilder sb = new StringBuilder();
			XSerializationManager serializationManager = new XSerializationManager();
			using(StringWriter sw = new StringWriter(sb))
			{
				serializationManager.Serialize(instr, new XmlTextWriter(sw));
			}
			
			using (StringReader sr = new StringReader(sb.ToString()))
			{
				XmlTextReader reader = new XmlTextReader(sr);
				// DTD processing is prohibited and there is no resolver, so reading the XML back
				// fetches no external entities.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				reader.XmlResolver = null;
				return serializationManager.Deserialize(reader) as Instrument;
			}
		}
	}
}
