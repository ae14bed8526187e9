/*
 * Page-tab strip built on a Krypton navigator in bar-tab-only mode. A user's tab selection is
 * copied into Index and raises IndexChanged. A mouse press and release that leave a different tab
 * selected is reported as OrderChanged. The Tabs and Index setters detach the selection handler
 * while they change the navigator, so changes made in code raise no IndexChanged.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.Controls {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using ComponentFactory.Krypton.Toolkit;
	using ComponentFactory.Krypton.Navigator;

	internal class RibbonDesignerPageTab : DesignerPageTabBase {
		private KryptonNavigator kryptonNavigator1;
		private KryptonPage kryptonPage1;
		private KryptonPage kryptonPage2;
		private int indexMoving;

		public RibbonDesignerPageTab() {
			InitializeComponent();

			kryptonNavigator1.SelectedPageChanged += new EventHandler(kryptonNavigator1_SelectedPageChanged);
			kryptonNavigator1.BeforePageReorder += new EventHandler<PageReorderEventArgs>(kryptonNavigator1_BeforePageReorder);
			kryptonNavigator1.MouseUp += new MouseEventHandler(kryptonNavigator1_MouseUp);
			kryptonNavigator1.MouseDown += new MouseEventHandler(kryptonNavigator1_MouseDown);
		}

		private void kryptonNavigator1_MouseDown(object sender, MouseEventArgs e) {
			// Records the selection at press time so that MouseUp can tell whether the selected
			// tab moved.
			indexMoving = kryptonNavigator1.SelectedIndex;
		}

		private void kryptonNavigator1_MouseUp(object sender, MouseEventArgs e) {
			// Only a single left click that ends with a different selection counts as a reorder.
			// For example, pressing with tab 0 selected and releasing with tab 2 selected raises
			// OrderChanged with (0, 2).
			if (e.Button == MouseButtons.Left && e.Clicks == 1 &&
				indexMoving != kryptonNavigator1.SelectedIndex) {
				int i = kryptonNavigator1.SelectedIndex;
				OnOrderChanged(this, new PageOrderEventArgs(indexMoving, kryptonNavigator1.SelectedIndex));
				// Restores the selection read before the event, in case a handler reset Tabs or
				// Index.
				kryptonNavigator1.SelectedIndex = i;
			}
		}

		private void kryptonNavigator1_BeforePageReorder(object sender, PageReorderEventArgs e) {
		}

		private void kryptonNavigator1_SelectedPageChanged(object sender, EventArgs e) {
			// The comparison means a selection equal to the stored Index raises no event.
			if (kryptonNavigator1.SelectedIndex != Index) {
                Index = kryptonNavigator1.SelectedIndex;
				OnIndexChanged(this, EventArgs.Empty);
			}
		}

		private void InitializeComponent() {
			this.kryptonNavigator1 = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
			this.kryptonPage1 = new ComponentFactory.Krypton.Navigator.KryptonPage();
			this.kryptonPage2 = new ComponentFactory.Krypton.Navigator.KryptonPage();
			((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).BeginInit();
			this.kryptonNavigator1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.kryptonPage1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.kryptonPage2)).BeginInit();
			this.SuspendLayout();
			// 
			// kryptonNavigator1
			// 
			this.kryptonNavigator1.Bar.BarMapImage = ComponentFactory.Krypton.Navigator.MapKryptonPageImage.None;
			this.kryptonNavigator1.Bar.BarOrientation = ComponentFactory.Krypton.Toolkit.VisualOrientation.Bottom;
			this.kryptonNavigator1.Bar.ItemMinimumSize = new System.Drawing.Size(20, 18);
			this.kryptonNavigator1.Bar.ItemOrientation = ComponentFactory.Krypton.Toolkit.ButtonOrientation.FixedTop;
			this.kryptonNavigator1.Bar.TabBorderStyle = ComponentFactory.Krypton.Toolkit.TabBorderStyle.SlantEqualFar;
			this.kryptonNavigator1.Button.ButtonDisplayLogic = ComponentFactory.Krypton.Navigator.ButtonDisplayLogic.ContextNextPrevious;
			this.kryptonNavigator1.Button.CloseButtonAction = ComponentFactory.Krypton.Navigator.CloseButtonAction.None;
			this.kryptonNavigator1.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
			this.kryptonNavigator1.Button.CloseButtonShortcut = System.Windows.Forms.Keys.None;
			this.kryptonNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kryptonNavigator1.Location = new System.Drawing.Point(0, 0);
			this.kryptonNavigator1.Name = "kryptonNavigator1";
			this.kryptonNavigator1.NavigatorMode = ComponentFactory.Krypton.Navigator.NavigatorMode.BarTabOnly;
			this.kryptonNavigator1.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
																										   this.kryptonPage1,
																										   this.kryptonPage2});
			this.kryptonNavigator1.SelectedIndex = 0;
			this.kryptonNavigator1.Size = new System.Drawing.Size(200, 20);
			this.kryptonNavigator1.TabIndex = 0;
			this.kryptonNavigator1.Text = "kryptonNavigator1";
			// 
			// kryptonPage1
			// 
			this.kryptonPage1.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
			this.kryptonPage1.Flags = 65534;
			this.kryptonPage1.LastVisibleSet = true;
			this.kryptonPage1.MinimumSize = new System.Drawing.Size(50, 50);
			this.kryptonPage1.Name = "kryptonPage1";
			this.kryptonPage1.Size = new System.Drawing.Size(200, 50);
			this.kryptonPage1.Text = "kryptonPage1";
			this.kryptonPage1.ToolTipTitle = "Page ToolTip";
			this.kryptonPage1.UniqueName = "64F8E8A356DA4FF4C7A6701C4CB04AED";
			// 
			// kryptonPage2
			// 
			this.kryptonPage2.AutoHiddenSlideSize = new System.Drawing.Size(200, 200);
			this.kryptonPage2.Flags = 65534;
			this.kryptonPage2.LastVisibleSet = true;
			this.kryptonPage2.MinimumSize = new System.Drawing.Size(50, 50);
			this.kryptonPage2.Name = "kryptonPage2";
			this.kryptonPage2.Size = new System.Drawing.Size(100, 100);
			this.kryptonPage2.Text = "kryptonPage2";
			this.kryptonPage2.ToolTipTitle = "Page ToolTip";
			this.kryptonPage2.UniqueName = "825CA000FAE14241039EE454DFD7A85C";
			// 
			// RibbonDesignerPageTab
			// 
			this.Controls.Add(this.kryptonNavigator1);
			this.MinimumSize = new System.Drawing.Size(200, 20);
			this.Name = "RibbonDesignerPageTab";
			this.Size = new System.Drawing.Size(200, 20);
			((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator1)).EndInit();
			this.kryptonNavigator1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.kryptonPage1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.kryptonPage2)).EndInit();
			this.ResumeLayout(false);

		}
		#region properties

		public override string[] Tabs {
			get {
				return base.Tabs;
			}
			set {
				base.Tabs = value;
				kryptonNavigator1.SelectedPageChanged -= new EventHandler(kryptonNavigator1_SelectedPageChanged);
				kryptonNavigator1.Pages.Clear();
                // Rebuilds the pages from the captions after clearing them, so the navigator's
                // pages always match Tabs one for one.
                for (int i = 0; i < TabCount; i++) {
					kryptonNavigator1.Pages.Add(new KryptonPage(Tabs[i]));
                }
				kryptonNavigator1.SelectedPageChanged += new EventHandler(kryptonNavigator1_SelectedPageChanged);
			}
		}

		public override int Index {
			get {
				return base.Index;
			}
			set {
				kryptonNavigator1.SelectedPageChanged -= new EventHandler(kryptonNavigator1_SelectedPageChanged);
				base.Index = value;
                // A negative index or an empty strip leaves the navigator's selection unchanged,
                // but the base Index still stores the value.
                if (Index >= 0 && TabCount > 0) {
                    kryptonNavigator1.SelectedIndex = Index;
                }
				kryptonNavigator1.SelectedPageChanged += new EventHandler(kryptonNavigator1_SelectedPageChanged);
			}
		}
		#endregion
	}
}
