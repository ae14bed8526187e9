/*
 * Base control for a page-tab strip that stores tab captions and a selected index as plain state.
 * Subclasses raise IndexChanged and OrderChanged through the protected helpers, since neither
 * setter here raises an event on its own.
 */
namespace GarteTo.Reporting.Designer {
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;

	internal class DesignerPageTabBase : UserControl {
		[DefaultValue(0)]
		public virtual int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		public event EventHandler IndexChanged;
		protected void OnIndexChanged(object sender, EventArgs args) {
			if (IndexChanged != null) {
				IndexChanged(sender, args);
			}
		}

		public event PageOrderEventHandler OrderChanged;
		protected void OnOrderChanged(object sender, PageOrderEventArgs args) {
			if (OrderChanged != null) {
				OrderChanged(sender, args);
			}
		}

		public virtual string[] Tabs {
			get {
				return tabs;
			}
			set {
				tabs = value;
			}
		}

		public virtual int TabCount {
			get {
				return tabs.Length;
			}
		}

		/// <summary>
		/// Starts as an empty array rather than null, so TabCount is 0 before Tabs is first
		/// assigned.
		/// </summary>
		private string[] tabs = new string[0];
		private int index;

		public DesignerPageTabBase() {
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, true);
		}

	}
}
