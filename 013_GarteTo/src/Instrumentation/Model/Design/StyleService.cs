/*
 * Exposes the StyleCollection given at construction through IStyleService; the reference is stored
 * as passed, and null is not rejected.
 */
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Instrumentation.Styles;

namespace GarteTo.Instrumentation.Model.Design
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class StyleService : IStyleService
	{
		private StyleCollection styles;
		
		public StyleService(StyleCollection styles)
		{
			this.styles = styles;
		}

		public StyleCollection Styles
		{
			get
			{
				return styles;
			}
		}
	}
}
