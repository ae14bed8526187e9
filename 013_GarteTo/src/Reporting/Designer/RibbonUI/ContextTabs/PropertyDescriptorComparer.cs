/*
 * Orders property descriptors by the name of their property type, then by property name; a null on
 * either side, or an argument that is not a PropertyDescriptor, compares as equal.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
	public class PropertyDescriptorComparer : System.Collections.IComparer
	{
		public int Compare( PropertyDescriptor x, PropertyDescriptor y )
		{
			int result = 0;
			if ( x != null && y != null )
			{
				result = string.Compare( x.PropertyType.Name, y.PropertyType.Name );
				if ( result == 0 )
					result = string.Compare( x.Name, y.Name );
			}
			return result;
		}

		public int Compare( object x, object y )
		{
			return this.Compare( x as PropertyDescriptor, y as PropertyDescriptor );
		}
	}
}
