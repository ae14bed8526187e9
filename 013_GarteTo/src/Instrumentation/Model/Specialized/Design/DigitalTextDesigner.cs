/*
 * Designer for DigitalText. When a new element is initialized, it runs the base setup first and
 * then gives the element sample text, a black solid fill, and light-blue active and
 * dark-slate-gray inactive colors.
 */
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Specialized.Design
{
    /// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DigitalTextDesigner : GarteTo.Instrumentation.Model.Design.SpecificRecangleDesigner
	{
        /// <exclude/>
		public DigitalText DigitalText
		{
			get { return Element as DigitalText; }
		}

		/// <exclude/>
		public override void InitNew()
		{
			base.InitNew();
			DigitalText.Text = "Digital Text";
			DigitalText.Fill = new SolidFill(System.Drawing.Color.Black);
			DigitalText.ActiveColor = System.Drawing.Color.LightBlue;
			DigitalText.InactiveColor = System.Drawing.Color.DarkSlateGray;
		}
	}
}
