namespace DotNetForms.Properties {
	/// <summary>
	/// A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources {

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources() {
		}

		/// <summary>
		/// Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DotNetForms.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Overrides the current thread's CurrentUICulture property for all
		/// resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		private static global::System.Drawing.Bitmap GetBitmap(string name) {
			object obj = ResourceManager.GetObject(name, resourceCulture);
			return ((global::System.Drawing.Bitmap)(obj));
		}

		internal static global::System.Drawing.Bitmap border_bottom {
			get { return GetBitmap("border_bottom"); }
		}

		internal static global::System.Drawing.Bitmap border_bottom_left {
			get { return GetBitmap("border_bottom_left"); }
		}

		internal static global::System.Drawing.Bitmap border_bottom_right {
			get { return GetBitmap("border_bottom_right"); }
		}

		internal static global::System.Drawing.Bitmap border_left {
			get { return GetBitmap("border_left"); }
		}

		internal static global::System.Drawing.Bitmap border_right {
			get { return GetBitmap("border_right"); }
		}

		internal static global::System.Drawing.Bitmap border_top {
			get { return GetBitmap("border_top"); }
		}

		internal static global::System.Drawing.Bitmap border_top_left {
			get { return GetBitmap("border_top_left"); }
		}

		internal static global::System.Drawing.Bitmap border_top_right {
			get { return GetBitmap("border_top_right"); }
		}

		internal static global::System.Drawing.Bitmap close {
			get { return GetBitmap("close"); }
		}

		internal static global::System.Drawing.Bitmap close_disabled {
			get { return GetBitmap("close_disabled"); }
		}

		internal static global::System.Drawing.Bitmap close_hot {
			get { return GetBitmap("close_hot"); }
		}

		internal static global::System.Drawing.Bitmap close_press {
			get { return GetBitmap("close_press"); }
		}

		internal static global::System.Drawing.Bitmap icon {
			get { return GetBitmap("icon"); }
		}

		internal static global::System.Drawing.Bitmap icon_disabled {
			get { return GetBitmap("icon_disabled"); }
		}

		internal static global::System.Drawing.Bitmap icon_hot {
			get { return GetBitmap("icon_hot"); }
		}

		internal static global::System.Drawing.Bitmap icon_press {
			get { return GetBitmap("icon_press"); }
		}

		internal static global::System.Drawing.Bitmap maximize {
			get { return GetBitmap("maximize"); }
		}

		internal static global::System.Drawing.Bitmap maximize_disabled {
			get { return GetBitmap("maximize_disabled"); }
		}

		internal static global::System.Drawing.Bitmap maximize_hot {
			get { return GetBitmap("maximize_hot"); }
		}

		internal static global::System.Drawing.Bitmap maximize_press {
			get { return GetBitmap("maximize_press"); }
		}

		internal static global::System.Drawing.Bitmap menu_top {
			get { return GetBitmap("menu_top"); }
		}

		internal static global::System.Drawing.Bitmap menu_top_left {
			get { return GetBitmap("menu_top_left"); }
		}

		internal static global::System.Drawing.Bitmap menu_top_right {
			get { return GetBitmap("menu_top_right"); }
		}

		internal static global::System.Drawing.Bitmap minimize {
			get { return GetBitmap("minimize"); }
		}

		internal static global::System.Drawing.Bitmap minimize_disabled {
			get { return GetBitmap("minimize_disabled"); }
		}

		internal static global::System.Drawing.Bitmap minimize_hot {
			get { return GetBitmap("minimize_hot"); }
		}

		internal static global::System.Drawing.Bitmap minimize_press {
			get { return GetBitmap("minimize_press"); }
		}

		internal static global::System.Drawing.Bitmap restore {
			get { return GetBitmap("restore"); }
		}

		internal static global::System.Drawing.Bitmap restore_disabled {
			get { return GetBitmap("restore_disabled"); }
		}

		internal static global::System.Drawing.Bitmap restore_hot {
			get { return GetBitmap("restore_hot"); }
		}

		internal static global::System.Drawing.Bitmap restore_press {
			get { return GetBitmap("restore_press"); }
		}

		internal static global::System.Drawing.Bitmap saparrow {
			get { return GetBitmap("saparrow"); }
		}

		internal static global::System.Drawing.Bitmap saparrow1 {
			get { return GetBitmap("saparrow1"); }
		}

		internal static global::System.Drawing.Bitmap small_border_bottom {
			get { return GetBitmap("small_border_bottom"); }
		}

		internal static global::System.Drawing.Bitmap small_border_bottom_left {
			get { return GetBitmap("small_border_bottom_left"); }
		}

		internal static global::System.Drawing.Bitmap small_border_bottom_right {
			get { return GetBitmap("small_border_bottom_right"); }
		}

		internal static global::System.Drawing.Bitmap small_border_left {
			get { return GetBitmap("small_border_left"); }
		}

		internal static global::System.Drawing.Bitmap small_border_right {
			get { return GetBitmap("small_border_right"); }
		}

		internal static global::System.Drawing.Bitmap small_border_top {
			get { return GetBitmap("small_border_top"); }
		}

		internal static global::System.Drawing.Bitmap small_border_top_left {
			get { return GetBitmap("small_border_top_left"); }
		}

		internal static global::System.Drawing.Bitmap small_border_top_right {
			get { return GetBitmap("small_border_top_right"); }
		}

		internal static global::System.Drawing.Bitmap small_close {
			get { return GetBitmap("small_close"); }
		}

		internal static global::System.Drawing.Bitmap small_close_disabled {
			get { return GetBitmap("small_close_disabled"); }
		}

		internal static global::System.Drawing.Bitmap small_close_hot {
			get { return GetBitmap("small_close_hot"); }
		}

		internal static global::System.Drawing.Bitmap small_close_press {
			get { return GetBitmap("small_close_press"); }
		}

		internal static global::System.Drawing.Bitmap small_icon {
			get { return GetBitmap("small_icon"); }
		}

		internal static global::System.Drawing.Bitmap small_icon_disabled {
			get { return GetBitmap("small_icon_disabled"); }
		}

		internal static global::System.Drawing.Bitmap small_icon_hot {
			get { return GetBitmap("small_icon_hot"); }
		}

		internal static global::System.Drawing.Bitmap small_icon_press {
			get { return GetBitmap("small_icon_press"); }
		}

		internal static global::System.Drawing.Bitmap small_maximize {
			get { return GetBitmap("small_maximize"); }
		}

		internal static global::System.Drawing.Bitmap small_maximize_disabled {
			get { return GetBitmap("small_maximize_disabled"); }
		}

		internal static global::System.Drawing.Bitmap small_maximize_hot {
			get { return GetBitmap("small_maximize_hot"); }
		}

		internal static global::System.Drawing.Bitmap small_maximize_press {
			get { return GetBitmap("small_maximize_press"); }
		}

		internal static global::System.Drawing.Bitmap small_minimize {
			get { return GetBitmap("small_minimize"); }
		}

		internal static global::System.Drawing.Bitmap small_minimize_disabled {
			get { return GetBitmap("small_minimize_disabled"); }
		}

		internal static global::System.Drawing.Bitmap small_minimize_hot {
			get { return GetBitmap("small_minimize_hot"); }
		}

		internal static global::System.Drawing.Bitmap small_minimize_press {
			get { return GetBitmap("small_minimize_press"); }
		}

		internal static global::System.Drawing.Bitmap small_restore {
			get { return GetBitmap("small_restore"); }
		}

		internal static global::System.Drawing.Bitmap small_restore_disabled {
			get { return GetBitmap("small_restore_disabled"); }
		}

		internal static global::System.Drawing.Bitmap small_restore_hot {
			get { return GetBitmap("small_restore_hot"); }
		}

		internal static global::System.Drawing.Bitmap small_restore_press {
			get { return GetBitmap("small_restore_press"); }
		}
	}
}
