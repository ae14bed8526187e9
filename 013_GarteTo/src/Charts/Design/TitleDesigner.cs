using GarteTo.Framework;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Model;

namespace GarteTo.Charts.Design
{
	/// <summary>
	/// Редактор для Title.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TitleDesigner : InstrumentationElementDesigner
	{
		#region Свойства

		/// <summary>
		/// Просматриваемый объект.
		/// </summary>
		public Title Title
		{
			get
			{
				return (Title)Element;
			}
		}

		#endregion


		#region Методы

		/// <summary>
		/// Выполняет инициализацию объекта.
		/// </summary>
		public override void InitNew()
		{
			// The base initialisation runs first; the defaults below are then applied to the new
			// title.
			base.InitNew();
			Title.Text = "Title";
			Title.DockingType = DockingType.Top;
		}

		/// <summary>
		/// Возвращает значение показывающее, возможно ли перемещение объекта в другой контейнер.
		/// </summary>
		/// <param name="parent">Контейнер, в котором должен оказаться объект.</param>
		/// <returns>True - возможно перемещение, False - иначе.</returns>
		public override bool IsValidParent(ICompositeElement parent)
		{
			// A title may only be placed inside a ChartArea; every other container is refused.
			return parent is ChartArea;
		}

		#endregion
	}
}
