/*
 * Designer for Digits. After the base InitNew setup, it gives a newly created element a sample
 * digit string, a black solid fill, and lime active and dark-slate-gray inactive colors.
 */
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Specialized.Design
{
    /// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DigitsDesigner : GarteTo.Instrumentation.Model.Design.SpecificRecangleDesigner
	{
        /// <exclude/>
		public Digits Digits
		{
			get { return Element as Digits; }
		}

		public override void InitNew()
		{
			base.InitNew();
			Digits.Text = "357347";
			Digits.Fill = new SolidFill(System.Drawing.Color.Black);
			Digits.ActiveColor = System.Drawing.Color.Lime;
			Digits.InactiveColor = System.Drawing.Color.DarkSlateGray;
		}
	}
}
