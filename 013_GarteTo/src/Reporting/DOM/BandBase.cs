using System;

using GarteTo.Framework.Drawing;
using System.ComponentModel;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;

using System.Drawing;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Band is visual object for storing and rendering different controls.
	/// </summary>
	public class BandBase : Section
	{
		internal const float captionHeight = 45f;
		
		private bool canGrow = false;

		private bool canShrink = false;

		private bool showCaption = true;
        
		public BandBase()
		{

		}


		/// <summary>
		/// Visual procedure, which paints the current object and all its child controls.
		/// </summary>
		/// <param name="args">PaintArguments containing GDI+ object for painting and additional info about painting context.</param>
		protected override void OnPaint(PaintArguments args)
		{
			Graphics g = args.Graphics;
			// Pen width is 15 / 3.6, about 4.17 document units.
			using (Pen blackPen = new Pen(Color.Gray, 15f * 1/3.6f))
			{
				using (Font font = new Font("Arial", 8f))
				{
					using (Brush gr = new SolidBrush(this.GetSectionCaptionColor()))
					{
                    
						if ( this.ShowCaption )
						{
							// The caption strip sits above the band's origin, at negative Y, so it
							// does not cover the band's own area; ControlAt extends the hit area
							// to match.
							g.FillRectangle(gr,0, -captionHeight,(float)this.Size.X,captionHeight);
							g.DrawRectangle(blackPen,0, -captionHeight,(float)this.Size.X,captionHeight);
							// The offset works out to about -44.98, just inside the strip's top
							// edge.
							g.DrawString(this.GetSectionCaption(),font,Brushes.Black,0.4f,-captionHeight *(44.98f /(45f)));
						}

						g.DrawRectangle(blackPen,0,0,(float)this.Size.X,(float)this.Size.Y); 		
					}
				}
			}
			
			// Children are painted after the frame so they draw over it.
			base.OnPaint(args);
			
		}

		
		protected override string GetSectionCaption()
		{
			string text = Language.CurrentLanguage.GetString(
				"Reporting.Controls",
				this.GetType().Name,
				this.GetType().Name);
			// An unnamed band shows only the localized type name; a named one shows "Name:"
			// followed by it.
			if (this.Name == string.Empty)
				return text;
			return this.Name + ":" + text;
		}

		
		//ControlAt for BandBase's childs
		private ReportControl GetHitTest(PointF ip)
		{
			//find child element
			for (int i = Controls.Count - 1; i >= 0 ; i--)
			{
				ReportControl control = Controls[i];
				ReportControl childControl = control.ControlAt(ip);
				if (childControl != null)
					return childControl;
			}
			return null;
		}
		
		
		/// <summary>
		/// Returns the nearest child control, or itself at the specified point if is.
		/// </summary>
		public override ReportControl ControlAt(PointF point)
		{      
			VectorRectangle bounds = this.Bounds;
			//correct bounds According to band capture height
			bounds.Y -= captionHeight; bounds.Height+=captionHeight;

			PointF ip = new PointF((float)(point.X - this.Location.X), (float)(point.Y - this.Location.Y));
			
			ReportControl controlAt = null;
			if (bounds.Contains(point))
			{
				//if point within band, find control within it
				controlAt = GetHitTest(ip);

				//if no child found, return band itself
				if (controlAt == null)
					controlAt = this;
			}
			//else - check up content of the band (empty place for band caption)
			else controlAt = GetHitTest(ip);
			
			return controlAt;
		}

		protected override VectorRectangle ReCalculateBounds(VectorRectangle currentBounds)
		{
			if (Page != null)
				return new VectorRectangle(0, currentBounds.Y, Page.TemplateSize.Width, currentBounds.Height);
			else
				return currentBounds;
		}

		
		/// <summary>
		/// Indicates whether can grow
		/// </summary> 		
		[LocalizableDescription("Reporting.Descriptions","BandBase.CanGrow","Indicates whether the current band can grow in size during rendering to match a bigger size of its rendered content regardless of the band's size in the report template.")]
		[Category("Render")]
		[DefaultValue(false)]
		[XSerializable]
		[ReportBindable]
		public  bool CanGrow 
		{
			get { return canGrow; }
			set { canGrow = value; }
		}
		
		/// <summary>
		/// Indicates whether can shrink
		/// </summary> 		
		
		[LocalizableDescription("Reporting.Descriptions","BandBase.CanShrink","Indicates whether the current band can shrink in size during rendering to match a smaller size of its rendered content regardless of the band's size in the report template.")]
		[XSerializable]
		[Category("Render")]		
		[ReportBindable]
		[DefaultValue(false)]
		public bool CanShrink
		{
			get { return canShrink; }
			set { canShrink = value; }
		}

		[Category("Design")]
		[DefaultValue(true)]
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions","BandBase.ShowCaption","Indicates whether the title line should be drawn for the current band object in design mode.")]
		public bool ShowCaption
		{
			get {return showCaption; }
			set {showCaption = value;}
		}
		
		
		internal protected override void CalculateRenderHeight()
		{ 
			Vector sz = Size;
			RenderHeight = sz.Height;
			double totalHeight = 0;
			foreach (ReportControl control in Controls)
			{
				// Invisible children do not count toward the content height.
				if (control.Visible)
				{
					control.CalculateRenderHeight();
					VectorRectangle bounds = control.Bounds;
					double bottom = bounds.Top + control.RenderHeight;
					totalHeight = Math.Max(bottom, totalHeight);	 
				}
			}
			// Grow and shrink act independently; e.g. a 100-high band with content ending at 140
			// renders 140 only with CanGrow, and content ending at 60 renders 60 only with
			// CanShrink. With no visible children and CanShrink on, the height becomes 0.
			if (CanGrow) 
			{
				if (totalHeight > Size.Height) RenderHeight = totalHeight;
			}
			if (CanShrink)
			{
				if (totalHeight < Size.Height) RenderHeight = totalHeight;
			}
		}
	}

}
