/*
 * A static helper that moves rectangles relative to a bounding rectangle, one axis at a time. The
 * public Align runs the horizontal action along X and then the vertical action along Y on each
 * box. It returns the results in a new array of the same length.
 */
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Designer
{
  /// <summary>
  /// Класс позволяет подогнать одни объекты относительно друг друга или относительно сетки или страницы.
  /// </summary>
  public sealed class Aligner
  {
    private Aligner()
    {
    }

    private static VectorRectangle Align( VectorRectangle box, AlignAction action, VectorRectangle bounds, Direction direction )
    {
      Vector location = box.Location;
      Vector size = box.Size;
      switch( action )
      {
        case AlignAction.Near:
          location[ direction ] = bounds.Location[ direction ];
          break;
        case AlignAction.Center:
          // Example: with bounds X from 0 to 100 (center 50) and a box width of 20, the box's X
          // becomes 50 - 10 = 40.
          location[ direction ] = bounds.Center[ direction ] - box.Size[ direction ] / 2.0;
          break;
        case AlignAction.Far:
          // Example: with bounds at 10, width 100, and a box width of 30, the box's X becomes 10 +
          // 100 - 30 = 80, so its right edge meets the bounds' right edge.
          location[ direction ] = bounds.Location[ direction ] + bounds.Size[ direction ] - box.Size[ direction ];
          break;
        case AlignAction.Justify:
          location[ direction ] = bounds.Location[ direction ];
          // Justify is the only action that changes the size; it stretches the box across the
          // bounds on this axis. Any other action value leaves the box unchanged.
          size[ direction ] = bounds.Size[ direction ];
          break;
      }

      return new VectorRectangle( location, size );
    }

    public static VectorRectangle[] Align( VectorRectangle[] boxes, AlignAction hAction, AlignAction vAction, VectorRectangle alignBounds )
    {
      VectorRectangle[] boxesCopy = new VectorRectangle[boxes.Length];
      for( int i = 0; i < boxes.Length; i++ )
      {
        boxesCopy[i] = Align( boxes[i], hAction, alignBounds, Direction.X );
        boxesCopy[i] = Align( boxesCopy[i], vAction, alignBounds, Direction.Y );
      }
      return boxesCopy;
    }
  }
}
