using System.Drawing;

using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.DOM
{
	// Represents params for painting routine	
	public class PaintArguments
	{
		public PaintArguments(Graphics graphics)
			: this(graphics, VectorRectangle.Empty, false)
		{
		}

		public PaintArguments(Graphics graphics, VectorRectangle clip)
			: this(graphics, clip, false)
		{
		}

		/// <summary>
		/// All values are fixed here; the properties are read-only.
		/// </summary>
		public PaintArguments(Graphics graphics, VectorRectangle clip, bool showBounds)
		{
			this.graphics = graphics;
			this.clip = clip;
			this.showBounds = showBounds;
		}

		private Graphics graphics;

		// Gets the graphics
		public Graphics Graphics
		{
			get { return graphics; }
		}

		private VectorRectangle clip;

		// Gets the clip rectangle
		public VectorRectangle Clip
		{
			get { return clip; }
		}

		private bool showBounds;

		// Gets value indicating wheather to draw band bounds (not only band border but also divider stripe)
		public bool ShowBounds
		{
			get { return showBounds; }
		}
	}
}
