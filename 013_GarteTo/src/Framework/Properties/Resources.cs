namespace GarteTo.Framework.Properties
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;
		
		private static System.Globalization.CultureInfo resourceCulture;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("GarteTo.Framework.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static System.Drawing.Bitmap Add
		{
			get
			{
				object obj = ResourceManager.GetObject("Add", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap CheckScript
		{
			get
			{
				object obj = ResourceManager.GetObject("CheckScript", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap close
		{
			get
			{
				object obj = ResourceManager.GetObject("close", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap ConicalFill
		{
			get
			{
				object obj = ResourceManager.GetObject("ConicalFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap Delete
		{
			get
			{
				object obj = ResourceManager.GetObject("Delete", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap EmptyFill
		{
			get
			{
				object obj = ResourceManager.GetObject("EmptyFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap EmptyFill1
		{
			get
			{
				object obj = ResourceManager.GetObject("EmptyFill1", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap GoToBack
		{
			get
			{
				object obj = ResourceManager.GetObject("GoToBack", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap GoToTop
		{
			get
			{
				object obj = ResourceManager.GetObject("GoToTop", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap HatchFill
		{
			get
			{
				object obj = ResourceManager.GetObject("HatchFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap LinearGradientFill
		{
			get
			{
				object obj = ResourceManager.GetObject("LinearGradientFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap MultiGerdientFill
		{
			get
			{
				object obj = ResourceManager.GetObject("MultiGerdientFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap Open
		{
			get
			{
				object obj = ResourceManager.GetObject("Open", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap Properties
		{
			get
			{
				object obj = ResourceManager.GetObject("Properties", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap Save
		{
			get
			{
				object obj = ResourceManager.GetObject("Save", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap solidFill
		{
			get
			{
				object obj = ResourceManager.GetObject("solidFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
		
		internal static System.Drawing.Bitmap SphericalFill
		{
			get
			{
				object obj = ResourceManager.GetObject("SphericalFill", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
	}
}
