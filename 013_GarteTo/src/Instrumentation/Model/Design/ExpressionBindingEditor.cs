using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms.Design;
using System.IO;
using System.Windows.Forms;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Expressions.Design;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Edits an expression string in a modal editor and shows whether its syntax is valid.
	/// </summary>
	internal class ExpressionBindingEditor : UITypeEditor
	{
		/// <summary>
		/// Both images are loaded on first paint and cached for the lifetime of this editor
		/// instance.
		/// </summary>
		private Image syntaxWrongImage = null;
		private Image syntaxOKImage = null;
		private IWindowsFormsEditorService edSvc = null;
		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the <see cref="UITypeEditor.GetEditStyle">GetEditStyle</see> method.
		/// </summary>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
		/// <param name="context">An <see cref="ITypeDescriptorContext"></see> that can be used to gain additional context information.</param>
		/// <param name="value">The object to edit.</param>
		/// <param name="provider">An <see cref="IServiceProvider"/> that this editor can use to obtain services.</param>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance or a provider, the incoming value is returned untouched.
			if(context!=null && context.Instance!=null && provider!=null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(
					typeof(IWindowsFormsEditorService));
				// May be null; it is handed to the form as is.
				IExpressionDataService expressionData = (IExpressionDataService)provider.GetService(
					typeof(IExpressionDataService));

				if (edSvc!=null)
				{
					// The form is disposed after the dialog closes. The value is replaced only on
					// OK, so cancelling returns the original object.
					using (ExpressionEditorForm ef = new ExpressionEditorForm(expressionData))
					{
						// The cast throws for a non-string value; null passes through.
						ef.Expression = (string)value;
						if (edSvc.ShowDialog(ef)==DialogResult.OK)
						{
							value = ef.Expression;
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Returns the editor style used by the <see cref="UITypeEditor.EditValue(IServiceProvider,Object)">EditValue</see> method.
		/// </summary>
		/// <returns>A <see cref="UITypeEditorEditStyle"></see> value that indicates the style of editor used by <see cref="UITypeEditor.EditValue(IServiceProvider,Object)"></see>. If the <see cref="UITypeEditor"></see> does not support this method, then <see cref="UITypeEditor.GetEditStyle()">GetEditStyle</see> will return <see cref="UITypeEditorEditStyle.None"></see>.</returns>
		/// <param name="context">An <see cref="ITypeDescriptorContext"></see> that can be used to gain additional context information.</param>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// The modal button is offered only when a real instance is being edited. Otherwise the
			// base style applies, which for UITypeEditor is None.
			if(context!=null && context.Instance!=null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle (context);
		}

		/// <summary>
		/// Paints a representation of the value of the object using the specified <see cref="PaintValueEventArgs"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintValueEventArgs"></see> that indicates what to paint and where to paint it.</param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			if(e!=null)
			{
				string exp = (string)e.Value;
				// Null, empty or whitespace-only expressions draw no indicator.
				if(exp!=null && exp.Trim().Length>0)
				{
					Parser parser = new Parser();
					// Only an ErrorExp result counts as a syntax error; any other parse result
					// shows the OK image.
					ErrorExp error = parser.Parse(exp) as ErrorExp;
					Image img = LoadImage(error==null);
					if(img!=null)
						e.Graphics.DrawImage(img, e.Bounds);
				}				
			}
		}

		/// <summary>
		/// Gets value which indicates if <b>PaintValue</b> supported.
		/// </summary>
		/// <param name="context">Information about the unspecified context.</param>
		/// <returns>True if <b>PaintValue</b> supported; otherwise false is returned.</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// Always true, so the grid reserves the indicator area even when nothing is painted.
			return true;
		}

		private Image LoadImage(bool exp)
		{
			if(exp)
			{
				if(syntaxOKImage==null)
				{
					// The resource name is resolved against ExpressionPropertyTab's assembly and
					// namespace.
					Assembly assembly = typeof(ExpressionPropertyTab).Assembly;
					Stream stream = assembly.GetManifestResourceStream(typeof(ExpressionPropertyTab), "SyntaxOK.bmp");
					syntaxOKImage = Image.FromStream(stream);
				}
				return syntaxOKImage;
			}
			else
			{
				if(syntaxWrongImage==null)
				{
					Assembly assembly = typeof(ExpressionPropertyTab).Assembly;
					Stream stream = assembly.GetManifestResourceStream(typeof(ExpressionPropertyTab), "SyntaxWrong.bmp");
					syntaxWrongImage = Image.FromStream(stream);
				}
				return syntaxWrongImage;
			}
		}
	}
}
