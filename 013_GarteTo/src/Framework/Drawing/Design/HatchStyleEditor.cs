using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Редактор значений HatchStyle 
	/// </summary>
    class HatchStyleEditor : System.Drawing.Design.UITypeEditor
	{
		#region Методы

		/// <summary>
		/// Возвращает может ли этот объект нарисовать штриховку
		/// </summary>
		/// <param name="context">Описывает контекст, в котором производится отрисовка</param>
		/// <returns>Если поддерживает отрисовка штриховки - истина, иначе ложь</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	
		/// <summary>
		/// Рисует штриховку
		/// </summary>
		/// <param name="e">Графический интерфейс, на котором будет происходить отрисовка</param>
		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
		{
			// Draws a black-on-white swatch of the pattern over the whole preview box. The brush
			// is disposed right after painting.
			Rectangle rect		  = e.Bounds;
        	HatchStyle hatchStyle = (HatchStyle) e.Value;

			using (Brush fillBrush = new HatchBrush((HatchStyle) hatchStyle, Color.Black, Color.White))
			{			
				e.Graphics.FillRectangle(fillBrush, rect);
			}
		}
		#endregion
	}
}
