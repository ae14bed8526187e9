// Stand-in for QWhale.Common (QWhale editor library): the text range a syntax node covers.
using System.Drawing;

namespace QWhale.Common
{
    /// <summary>A range of text from StartPoint to EndPoint (X = column, Y = line).</summary>
    public class Range
    {
        public Range(Point startPoint, Point endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }
    }
}
