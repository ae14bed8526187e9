using System.ComponentModel;

using GarteTo.Framework.Drawing;

using System.Drawing;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Section is a visual object which is used for storing different
	/// controls and rendering them.
	/// </summary>
	public class Section : ContainerControl
	{
		
		public Section() : base()
		{

		}
		/// <summary>
		/// Returns reference to nearest master band. 
		/// </summary>	
		[Browsable(false)]
		public DataBandBase MasterBand 
		{
			get 
			{	
				// Walks up through nested sections until a data band is found; any other kind of
				// parent ends the search with null.
				if (Parent != null) if (Parent is DataBandBase) return Parent as DataBandBase;
				if (Parent is Section)
					return (Parent as Section).MasterBand;
				return null;
			}
		}
		
		
		/// <summary>
		/// Takes caption of the current section for displaying at design surface.
		/// </summary>
		protected virtual string GetSectionCaption()
		{
			return this.GetType().Name;
		}

		/// <summary>
		/// Talkes caption color at the design surface.
		/// </summary>
		protected virtual Color GetSectionCaptionColor()
		{
			return Color.Azure;
		}

		/// <summary>
		/// Calls the Prepare function of all child controls that are not sections.
		/// </summary>
		protected virtual void PrepareControls()
		{
			foreach (ReportControl control in Controls)
			{
				// Nested sections are left out here, as in RenderControls and GrowControls.
				if ( !( control is Section) ) 
					control.Prepare();
			}
		}
		
		
		/// <summary>
		/// Calls the Render function for all child controls of the current section
		/// </summary>
		protected virtual void RenderControls()
		{			
			//render each control
			foreach (ReportControl control  in Controls)
			{
				if ( ( !( control is Section) ) && control.Visible )
				{
					control.Render();
					// A cross band grows to its lowest rendered child, e.g. a child at top 20
					// rendering 30 high raises RenderHeight to 50 if it was lower; it never
					// shrinks here.
					if ( this is CrossBand )
					{
						if (this.RenderHeight < control.Bounds.Top + control.RenderHeight)
						{
							this.RenderHeight = control.Bounds.Top + control.RenderHeight;
						}
					}
				}
			}
		}
		

		/// <summary>
		/// Resets the caret position of rendering to the origin.
		/// </summary>
		protected virtual void CalculateCaretPosition()
		{
			Engine.Caret = new Vector(0,0); 
		}
		
		/// <summary>
		/// Updates PageArea; does nothing by default.
		/// </summary>		
		protected virtual void UpdatePageArea()
		{
			
		}
		
		/// <summary>
		/// Check pure boolean conditions of section's visibility, etc.
		/// </summary>
		/// <returns>True, if Render or Prepare function can be executed, 
		/// otherwise - false.</returns>
		protected virtual bool CheckConditions()
		{
			return true;
		}
		
		/// <summary>
		/// Grows the render height of child controls that are not sections.
		/// </summary>
		protected virtual void GrowControls()
		{
			foreach(ReportControl control in Controls)
			{
				if(!(control is Section))
					control.GrowRenderHeight(RenderHeight);
			}
		}

		/// <summary>
		/// Returns the sort priority of the section.
		/// </summary>
		[Browsable(false)]
		public virtual int SortPriority
		{
			get 
			{
				// RegularBand.GetSortedBands renders lower values first.
				return 500;
			}
		}

		/// <summary>
		/// Tells us whether aggregates should be processed after rendering the section.
		/// </summary>
		[Browsable(false)]
		public virtual bool ProcessAggregatesAfter
		{
			get 
			{
				return true;
			}
		}

		/// <summary>
		/// Returns true if c is VisualControl
		/// </summary>
		/// <param name="c">control should be checked</param>
		public override bool IsValidChild(ReportControl c)
		{
			return c is VisualControl;
		}
	}

}
