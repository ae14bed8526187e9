using System;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace GarteTo.Charts 
{
	/// <summary>
    /// Represents an element of the <see cref="Legend"/>.
	/// </summary>
	[ComVisible(true)]
	public abstract class LegendItem
	{
		#region Fields
		private Legend legend;
		private Series series;
		private string expressionString = string.Empty;
		private Fill fill;
		private Vector startPoint = Vector.Empty;
		private Vector textSize = Vector.Empty;
		private int columnNumber;
		private int rowNumber;
		#endregion

		#region Properties
		/// <summary>
        /// Returns string representation of this legend item.
		/// </summary>
		public abstract string Text { get; }

		/// <summary>
		/// Draws a badge.
		/// </summary>
		/// <param name="graphicStream">Stream to draw on.</param>
		/// <param name="area">Badge location.</param>
		public abstract void PaintBadge(GraphicStream graphicStream, VectorRectangle area);

		/// <summary>
		/// Gets or sets a parent <see cref="Legend"/>, iten belongs to.
		/// </summary>
		public Legend Legend
		{
			get
			{
				return legend;
			}
			set
			{
				legend = value;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Series"/> object that describes item appearance.
		/// </summary>
		protected Series Series
		{
			get
			{
				return series;
			}
			set
			{
				series = value;
			}
		}

		/// <summary>
        /// Gets or sets a <see cref="GarteTo.Framework.Drawing.Fill"/> object.
		/// </summary>
		protected Fill Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		/// <summary>
        /// Gets or sets a value that indicates an ex xpression string.
		/// </summary>
		protected string ExpressionString
		{
			get
			{
				return expressionString;
			}
			set
			{
				expressionString = value;
			}
		}

		/// <summary>
        /// Gets or sets a <see cref="Vector"/> object.
		/// </summary>
		public Vector StartPoint
		{
			get
			{
				return startPoint;
			}
			set
			{
				startPoint = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates a column number.
		/// </summary>
		public int ColumnNumber
		{
			get
			{
				return columnNumber;
			}
			set
			{
				columnNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates a row number.
		/// </summary>
		public int RowNumber
		{
			get
			{
				return rowNumber;
			}
			set
			{
				rowNumber = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
        /// Returns the size to fit the <see cref="Legend"/> object.
		/// </summary>
		/// <returns><see cref="Vector"/> object.</returns>
		protected Vector GetBadgeSize()
		{
			Vector textSize = GetTextSize();
			// The badge is 1.5 times as wide as the text is tall. For example, text 40x12 gives a
			// 18x12 badge.
			return new Vector(textSize.Y * 1.5, textSize.Y);
		}

		/// <summary>
        /// Returns the size to fit the <see cref="Legend"/> text object.
		/// </summary>
		/// <returns><see cref="Vector"/> object.</returns>
		protected Vector GetTextSize()
		{
			// The measured size is cached on first success and never reset. Later changes to Text
			// or the legend font do not change it.
			if (Legend != null && textSize == Vector.Empty && Legend.Font != null && Text != null)
			{
				using (Font font = Legend.Font.GetFont())
				{
					textSize = GraphicsUtilites.MeasureText(Text, font);
				}
			}

			// Stays Vector.Empty while no legend, font or text is available, which makes the badge
			// size empty as well.
			return textSize;
		}

		/// <summary>
        /// Returns the size to fit <see cref="Legend"/> item object.
		/// </summary>
		/// <returns><see cref="Vector"/> object.</returns>
		public Vector GetSize()
		{
			Vector textSize = GetTextSize();
			Vector badgeSize = GetBadgeSize();
			// Legend must be set, or this throws. For example, text 40x12 and badge 18x12 give
			// 58x12, plus the item margins, plus BadgeIndent in width.
			return 
				new Vector(
				textSize.X + badgeSize.X, Math.Max(textSize.Y, badgeSize.Y)) +
				Legend.ItemMargins.Size + new Vector(Legend.BadgeIndent,0);
		}

		/// <summary>
        /// Draws this <see cref="Legend"/> item object.
		/// </summary>
		/// <param name="topLeftPoint"><see cref="Vector"/> object that specifies an item location.</param>
		/// <param name="graphicStream">Stream to draw on.</param>
		public void Paint(GraphicStream graphicStream, Vector topLeftPoint)
		{
			GetSize();
			// Legend must be set before painting. The badge starts inside the top-left item
			// margins.
			topLeftPoint = topLeftPoint + new Vector(
				Legend.ItemMargins.Left, Legend.ItemMargins.Top);
			PaintBadge(graphicStream, 
				new VectorRectangle(topLeftPoint, GetBadgeSize()));

			// The text point is offset past the badge and the indent, then moved by half the text
			// size from the margin corner.
			graphicStream.DrawText(Text, Legend.Font, Legend.TextFill, 
				topLeftPoint + GetTextSize()/2 + new Vector(GetBadgeSize().X + Legend.BadgeIndent, 0), 0);
		}

		/// <summary>
        /// Draws the <see cref="Legend"/> badge object.
		/// </summary>
		/// <param name="graphicStream">Stream to draw on.</param>
		public void Paint(GraphicStream graphicStream)
		{
			Paint(graphicStream, StartPoint);
		}

		protected virtual void OnLegendItemChanged()
		{
		}
		#endregion
	}
}
