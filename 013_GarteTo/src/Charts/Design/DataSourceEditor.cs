/*
 * Provides a modal property-grid editor that opens a data source dialog for the Series being
 * edited. When the dialog returns OK, it copies the dialog's values, bindings, sorting and source
 * settings onto that series. GetEditStyle reports Modal whenever an instance exists, so the
 * designer calls EditValue. EditValue returns the incoming value unchanged on every path, so its
 * changes act through the series properties.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using GarteTo.Charts.Windows.Forms.Design;

namespace GarteTo.Charts.Design
{
	/// <summary>
	/// Редактор данных в форме.
	/// </summary>
	internal class DataSourceEditor : UITypeEditor
	{
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				Series series = context.Instance as Series;
				if (series != null)
				{
					using (DataSourceEditorForm editor = new DataSourceEditorForm(series))
					{
						// Starting at Abort means that if ShowDialog throws, the exception is only
						// shown in a message box and the series is left untouched.
						DialogResult state = DialogResult.Abort;
						try
						{
							state = editor.ShowDialog();
						}
						catch (Exception e)
						{
							MessageBox.Show(e.ToString());
						}
						if (state == DialogResult.OK)
						{
							// The old bindings, values and source fields are blanked first, so
							// nothing from the previous configuration survives alongside what the
							// dialog supplies.
							series.Bindings.Clear();
							series.DataSource = string.Empty;
							series.Sort = string.Empty;
							series.DataMember = string.Empty;
							series.SeriesSplitter = string.Empty;

							series.Values.Clear();
							for (int i = 0; i < editor.Values.Count; i++)
							{
								series.Values.Add(editor.Values[i]);
							}

							foreach (SeriesBinding binding in editor.Bindings)
							{
								series.Bindings.Add(binding);
							}
							series.SortingType = editor.SortingType;
							series.SeriesSortingType = editor.SeiresSortingType;
							series.SeriesSplitter = editor.SeriesSplitter;
							series.Sort = editor.Sort;
							series.DataMember = editor.DataMember;
							series.DataSource = editor.DataSource;
						}
					}
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle (context);
		}

	}
}
