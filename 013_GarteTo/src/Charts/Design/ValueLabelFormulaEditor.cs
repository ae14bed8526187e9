/*
 * Opens a modal expression editor for the Formula of ValueLabels. The expression is typed against
 * the value type of the parent series's view, or against SeriesValueBase if the labels have no
 * series parent or the series has no view. On OK the new formula is written straight to the labels
 * object. The value passed in is always returned unchanged.
 */
using System;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Expressions.Design;
using System.Windows.Forms;

namespace GarteTo.Charts.Design
{
	/// <exclude/>
	[ExcludeDocumentation]
    [ComVisible(true)]
	public class ValueLabelFormulaEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance and a provider nothing is edited, and the value is
			// returned as is.
			if (context != null && context.Instance != null && provider != null)
			{
				ValueLabels labels = context.Instance as ValueLabels;
				if (labels != null)
				{
					Type valueType = typeof(SeriesValueBase);
					Series series = labels.Parent as Series;
					if (series != null && series.View != null)
					{
						valueType = series.View.GetSeriesValueType();
					}
					using (ExpressionEditorForm form = new ExpressionEditorForm(new TypeExpressionSerivice(valueType)))
					{
						form.Expression = labels.Formula;
						if (form.ShowDialog() == DialogResult.OK)
							labels.Formula = form.Expression;
					}
				}
			}
			
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
