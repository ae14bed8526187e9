namespace GarteTo.Reporting.Designer {
	using System.Windows.Forms;
	using System.ComponentModel;
	using GarteTo.Reporting.DOM;
	using GarteTo.Framework.Serialization;
	using GarteTo.Framework;
	using GarteTo.Framework.Localization;
	
	/// <summary>
	/// Проводит замену на клавишу при нажатии мыши.
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation]
	public class MouseModeArgs : MouseEventArgs {
		private Keys keys;

		/// <summary>
		/// Проводит замену на клавишу при нажатии мыши.
		/// </summary>
		public MouseModeArgs(MouseEventArgs e, Keys keys) : 
			base(e.Button, e.Clicks, e.X, e.Y, e.Delta) {
			// Button, clicks, position and delta are copied from e. The keys are passed in
			// separately and can be replaced later through the setter.
			this.keys = keys;
		}

		/// <summary>
		/// Проводит замену на клавишу при нажатии мыши
		/// </summary>
		public Keys Keys {
			get { return keys; }
			set { keys = value; }
		}
	}
}
