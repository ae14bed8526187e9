using System.Windows.Forms;
using System.ComponentModel.Design;

namespace GarteTo.Charts.Design
{
	using Framework;
	using Framework.Drawing.Design;
	using Instrumentation.Model.Design;

	#region GridLinesDesigner
	/// <summary>
	/// Обеспечивает обратную связь между элементом визуализации для вида серии в виде сетки и интерфейсом проектирования.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class GridLinesDesigner: InstrumentationElementDesigner
	{
		/// <summary>
		/// Возвращает визуализируемый интерфейсом проектирования узел.
		/// </summary>
		public GridLines GridLines
		{
			// The cast throws if this designer is attached to an element that is not GridLines.
			get{ return (GridLines)this.Element; }
		}

		/// <summary>
		/// Инициализирует визуализируемый интерфейсом проектирования узел значениями по умолчанию.
		/// </summary>
		public override void InitNew()
		{
			// Sets no values of its own, so a new grid lines element starts with the base designer
			// defaults only.
			base.InitNew ();
		}
	}
	#endregion GridLinesDesigner
}
