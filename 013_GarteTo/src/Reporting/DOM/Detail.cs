/*
 * Defines a report section that draws its designer caption in lavender and, each time a visible
 * instance renders, calls the engine's EnsurePageAggregate.
 */
using System.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Reporting.DOM
{
	#region Detail
	[ToolboxImage(typeof(Detail))]
	public class Detail : DetailBase
	{
	#region Methods
		/// <summary> 
		/// Gets the color of report section in designer.
		/// </summary>
		protected override Color GetSectionCaptionColor()
		{
			return Color.Lavender;
		}

		internal override void OnRenderVisibleInstance()
		{
			Engine.EnsurePageAggregate();
		}
	#endregion
	}
	#endregion
}
