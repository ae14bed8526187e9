/*
 * Offers a small fill picker: a flowing tool strip of forty-eight solid-colour swatches followed
 * by an "Others" button that opens FillEditorForm for any other fill. Each swatch button carries
 * its SolidFill in Tag and paints itself from it through DrawIcon. A click on any item ends in the
 * Fill setter, which rejects null and raises FillChanged only when the stored fill changes. The
 * constructor must call InitializeComponent before CreateButtons, because CreateButtons reuses the
 * tool strip and editor button that the designer code creates.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Drawing.Design
{
	[ExcludeDocumentation]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class SimpleFillEditorControl : UserControl
	{
		#region Fields

		/// <summary>
		/// Starts as a default SolidFill so Fill is never null, which the setter also enforces.
		/// </summary>
		private Fill fill = new SolidFill();

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleFillEditorControl"/> class.
		/// </summary>
		public SimpleFillEditorControl()
		{
			InitializeComponent();		
			CreateButtons();
		}

		#endregion

		#region Components

		/// <summary>
		/// Gets or sets <see cref="Fill"/> object.
		/// </summary>
		public Fill Fill
		{
			get { return fill; }
			set
			{
				if(value == null)
					throw ExceptionBuilder.ArgumentNull("value");
				// Comparison is by !=. Clicking the same swatch twice passes the very SolidFill
				// already stored from its Tag, so the second click raises no event.
				if(fill != value)
				{
					fill = value;
					OnFillChanged(new EventArgs());
				}
			}
		}

		/// <summary>
		/// The method draws icon for the button at the toolstrip.
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="fill">The fill using to draw icon</param>
		/// <param name="rect">The rectangle for the icon</param>
		public void DrawIcon(Graphics g, Fill fill, Rectangle rect)
		{
			// The rectangle is cast to VectorRectangle for CreateBrush. When no brush comes back
			// only the gray outline is drawn, and a created brush is disposed right after filling.
			Brush brush = fill.CreateBrush((VectorRectangle)rect);
			if(brush != null)
			{
				g.FillRectangle(brush, rect);
				brush.Dispose();
			}
			g.DrawRectangle(Pens.Gray, rect);
		}

		/// <summary>
		/// Creates a button with a solid fill and the specified color.
		/// </summary>
		/// <param name="color">Specified color</param>
		/// <returns>Created button</returns>
		private ToolStripItem CreateButton(Color color)
		{
			ToolStripButton button = new ToolStripButton
				{
					AutoSize = false,
					DisplayStyle = ToolStripItemDisplayStyle.None,
					Size = new Size(23, 22),
				};
			button.Paint += new PaintEventHandler(b_Paint);

			button.Tag = new SolidFill(color);
			return button;
		}

		/// <summary>
		/// Handle the Paint event for the button at the toolstrip.
		/// </summary>
		private void b_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rect = e.ClipRectangle,
				rectangle;
			// The square is inset 4 pixels from the clip rectangle's top-left, with both sides
			// taken from its width; a 23-pixel-wide button gives a 14 by 14 square at (4, 4).
			rectangle  = new Rectangle(rect.Left + 4, e.ClipRectangle.Top + 4, e.ClipRectangle.Width - 9, e.ClipRectangle.Width - 9);
			DrawIcon(e.Graphics, (Fill)((ToolStripItem)sender).Tag, rectangle);
			e.Graphics.DrawRectangle(Pens.Gray, rectangle);
		}

		/// <summary>
		/// Creates a buttons for the toolstrip.
		/// </summary>
		private void CreateButtons()
		{
			// The colours are grouped in rows of eight; eight 23-pixel buttons span 184 pixels,
			// within the strip's 185-pixel width.
			Color[] colors = new Color[]{
				Color.FromArgb(0xFF, 0x80, 0x80),
				Color.FromArgb(0xFF, 0xFF, 0x80),
				Color.FromArgb(0x80, 0xFF, 0x80),
				Color.FromArgb(0x00, 0xFF, 0x80),
				Color.FromArgb(0x80, 0xFF, 0xFF),
				Color.FromArgb(0x00, 0x80, 0xFF),
				Color.FromArgb(0xFF, 0x80, 0xC0),
				Color.FromArgb(0xFF, 0x80, 0xFF),

				Color.FromArgb(0xFF, 0x00, 0x00),
				Color.FromArgb(0xFF, 0xFF, 0x00),
				Color.FromArgb(0x80, 0xFF, 0x00),
				Color.FromArgb(0x00, 0xFF, 0x40),
				Color.FromArgb(0x00, 0xFF, 0xFF),
				Color.FromArgb(0x00, 0x80, 0xC0),
				Color.FromArgb(0x80, 0x80, 0xC0),
				Color.FromArgb(0xFF, 0x00, 0xFF),

				Color.FromArgb(0x80, 0x40, 0x40),
				Color.FromArgb(0xFF, 0x80, 0x40),
				Color.FromArgb(0x00, 0xFF, 0x00),
				Color.FromArgb(0x00, 0x80, 0x80),
				Color.FromArgb(0x00, 0x40, 0x80),
				Color.FromArgb(0x80, 0x80, 0xFF),
				Color.FromArgb(0x80, 0x00, 0x40),
				Color.FromArgb(0xFF, 0x00, 0x80),

				Color.FromArgb(0x80, 0x00, 0x00),
				Color.FromArgb(0xFF, 0x80, 0x00),
				Color.FromArgb(0x00, 0x80, 0x00),
				Color.FromArgb(0x00, 0x80, 0x40),
				Color.FromArgb(0x00, 0x00, 0xFF),
				Color.FromArgb(0x00, 0x00, 0xA0),
				Color.FromArgb(0x80, 0x00, 0x80),
				Color.FromArgb(0x80, 0x00, 0xFF),

				Color.FromArgb(0x40, 0x00, 0x00),
				Color.FromArgb(0x80, 0x40, 0x00),
				Color.FromArgb(0x00, 0x40, 0x00),
				Color.FromArgb(0x00, 0x40, 0x40),
				Color.FromArgb(0x00, 0x00, 0x80),
				Color.FromArgb(0x00, 0x00, 0x40),
				Color.FromArgb(0x40, 0x00, 0x40),
				Color.FromArgb(0x40, 0x00, 0x80),

				Color.FromArgb(0x00, 0x00, 0x00),
				Color.FromArgb(0x80, 0x80, 0x00),
				Color.FromArgb(0x80, 0x80, 0x40),
				Color.FromArgb(0x80, 0x80, 0x80),
				Color.FromArgb(0x40, 0x80, 0x80),
				Color.FromArgb(0xC0, 0xC0, 0xC0),
				Color.FromArgb(0x40, 0x00, 0x40),
				Color.FromArgb(0xFF, 0xFF, 0xFF),
			};

			// Clearing also removes the designer-added editor button, which is re-added after the
			// swatches so it always comes last.
			toolStrip1.Items.Clear();

			for (int i = 0; i < colors.Length; i++)
				toolStrip1.Items.Add(CreateButton(colors[i]));
			
			toolStrip1.Items.Add(showEditorToolStripButton);
		}

		#endregion

		#region Events

		private System.EventHandler fillChanged;

		public event System.EventHandler FillChanged
		{
			// The explicit accessors keep handlers in the private fillChanged field, which
			// OnFillChanged invokes.
			add { fillChanged = (System.EventHandler)(System.Delegate.Combine(fillChanged, value)); }
			remove { fillChanged = (System.EventHandler)(System.Delegate.Remove(fillChanged, value)); }
		}

		/// <summary>
		/// Raises the <see cref="FillChanged"/> event.
		/// </summary>
		/// <param name="e">Empty event argements.</param>
		public void OnFillChanged(EventArgs e)
		{
			if(fillChanged != null)
				fillChanged(this, e);
		}

		#endregion

		#region Event Handlers

		private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Fill fill = null;
			// The editor opens with the current Fill. Cancelling leaves fill null, so nothing
			// changes.
			if ((e.ClickedItem == showEditorToolStripButton))
			{
				using (FillEditorForm fe = new FillEditorForm(Fill))
				{
					if (fe.ShowDialog() == DialogResult.OK)
					{
						fill = fe.Fill;
					}
				}
			}
			else
			{ 
				// Every item other than the editor button comes from CreateButton, so it is a
				// ToolStripButton whose Tag holds a SolidFill.
				ToolStripButton b = (ToolStripButton)e.ClickedItem;
				fill = (Fill)b.Tag;
			}
			if (fill != null)
			{
				this.Fill = fill;
			}
		}

		/// <summary>
		/// Raises the <see cref="UserControl.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after base.OnLoad so the provider applies the editor button's localized Text
			// and ToolTipText once the control loads.
			lp.Localize();
		}

		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton showEditorToolStripButton;
		private GarteTo.Framework.Localization.LocalizationProvider lp;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the tool strip, as a child control, is
			// released by base.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the tool strip with flow layout so the swatches wrap into rows, and binds the
		/// editor button's Text and ToolTipText to localized entries.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleFillEditorControl));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.showEditorToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.showEditorToolStripButton});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.lp.SetLocalization(this.toolStrip1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(185, 39);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.TabStop = true;
			this.toolStrip1.Text = "toolStrip1";
			this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
			// 
			// showEditorToolStripButton
			// 
			this.showEditorToolStripButton.AutoSize = false;
			this.showEditorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.showEditorToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("showEditorToolStripButton.Image")));
			this.showEditorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.showEditorToolStripButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.SimpleFillEditorControl", "Others", "Text", "Others"),
				new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.SimpleFillEditorControl", "Others", "ToolTipText", "Others")}));
			this.showEditorToolStripButton.Name = "showEditorToolStripButton";
			this.showEditorToolStripButton.Size = new System.Drawing.Size(185, 17);
			this.showEditorToolStripButton.Text = "Others";
			this.showEditorToolStripButton.ToolTipText = "Others";
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// SimpleFillEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.MinimumSize = new System.Drawing.Size(185, 180);
			this.Name = "SimpleFillEditorControl";
			this.Size = new System.Drawing.Size(185, 180);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
