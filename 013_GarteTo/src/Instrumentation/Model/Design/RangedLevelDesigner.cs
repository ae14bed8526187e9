/*
 * Designer for RangedLevel elements; it keeps all scale-element behaviour and adds only a private
 * casting accessor.
 */
using System.Runtime.InteropServices;

using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Дизайнер элемента уровня с диапазоном.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible( true )]
	public class RangedLevelDesigner : ScaleElementDesigner
	{
		private RangedLevel RangedLevel
		{
			get
			{
				return this.Element as RangedLevel;
			}
		}
	}
}
