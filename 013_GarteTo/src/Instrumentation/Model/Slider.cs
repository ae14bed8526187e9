namespace GarteTo.Instrumentation.Model
{
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Model;

    /// <summary>
    /// Draws a slider, a movable stroke with possibility to be pulled in a specified position along a scale.
    /// </summary>
	[ToolboxImage(typeof(Slider))]
    public class Slider : SliderBase
    {
        /// <summary>
        /// Gets the position on a certain distance to the bound element's center.
        /// </summary>
        /// <param name="radius">the distance from element's center.</param>
        /// <returns>The position.</returns>
        public override Vector GetPosition(double radius)
        {
            // Without a bound scale the slider has no position and reports Vector.Empty.
            IScale scale = this.Scale;
            if (scale != null)
                return scale.ValueToPoint(this.Value, radius);
            return GarteTo.Framework.Drawing.Vector.Empty;
        }

        /// <summary>
        /// Moves slider in corresponding to a new location.
        /// </summary>
        protected override void OnMouseDown(MouseArguments args)
        {
            // A click jumps the value to the rounded scale point under the cursor and starts a
            // drag. With no scale the value and states stay unchanged, but the base handler still
            // runs.
            IScale scale = this.Scale;
            if (scale != null)
            {                
                this.Value = RoundValue(scale.PointToValue(args.GetPosition(this)));
                SetDragged(true);
                SetPressed(true);
            }
			base.OnMouseDown(args);
        }
		
		/// <summary>
		/// Changes the state to hot.
		/// </summary>
        protected override void OnMouseEnter(MouseArguments args)
		{
			SetHot(true);
            base.OnMouseEnter(args);
		}

		/// <summary>
		/// Changes the state to non-hot.
		/// </summary>
        protected override void OnMouseLeave(MouseArguments args)
		{
			SetHot(false);
			base.OnMouseLeave (args);
		}
	 
        /// <summary>
        /// Moves slider to a new location.
        /// </summary>
        protected override void OnMouseMove(MouseArguments args)
        {
            // Dragged is set only by OnMouseDown, and only when a scale existed.
            if (this.Dragged)
                this.Value = RoundValue(this.Scale.PointToValue(args.GetPosition(this)));
			base.OnMouseMove(args);
        }
      
        /// <summary>
        /// Assigns a new geometry position for moving slider.
        /// </summary>
        protected override void OnMouseUp(MouseArguments args)
        {
            // The release point is applied before the drag ends. Dragged and pressed are cleared
            // on every release, whether a drag was under way or not.
            if (this.Dragged)
                this.Value = RoundValue(this.Scale.PointToValue(args.GetPosition(this)));
            SetDragged(false);
            SetPressed(false);
			base.OnMouseUp(args);
        }    
    }
    


}
