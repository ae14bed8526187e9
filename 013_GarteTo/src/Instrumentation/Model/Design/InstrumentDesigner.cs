/*
 * Designer for an instrument element. It keeps the instrument fixed in place: it cannot be
 * deleted, moved or given any parent. The bottom-right corner is a control point that resizes the
 * instrument while the top-left stays put. Its bounds are outlined in dark blue.
 */
namespace GarteTo.Instrumentation.Model.Design
  {
    using System.Drawing;
    using GarteTo.Framework;
    using System.Runtime.InteropServices;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Model.CommandsModel;
    using GarteTo.Framework.Model.Design;
    using GarteTo.Framework.Drawing.Design;
    using GarteTo.Framework.Model.Viewing;
    using GarteTo.Framework.Serialization;

  /// <summary>
  /// <b>For internal use only.</b>
  /// Базовый класс для дизайнера элемента-прибора.
  /// </summary>
  [ComVisible(true)]
  [ExcludeDocumentation]
  public class InstrumentDesigner : CompositeDesigner
    {
      [ControlPoint(PointMode.SizeNWSE, false)]
      public Vector BottomRightPoint
        {
          get
            {
              return Instrument.Bounds.BottomRight;
            }
          set
            {
              // The new size is the dragged corner minus the fixed top-left. For example, with
              // top-left (10,20), dragging the corner to (110,70) sets the size to (100,50).
              Instrument.Size = value - Instrument.Bounds.TopLeft;
            }
        }

      public override bool CanDelete
        {
          get { return false; }
        }
      
      public override bool CanMove
        {
          get { return false; }
        }
  
      /// <summary>
      /// Rejects every candidate parent, whatever its type.
      /// </summary>
      public override bool IsValidParent(ICompositeElement parent)
        {
          return false;
        }
      
      /// <summary>
      /// Returns null when the designed element is not an Instrument. The members above dereference
      /// it without a check, so they rely on the element being one.
      /// </summary>
      public Instrument Instrument
        {
          get { return Element as Instrument;}
        }

      protected override void PaintContent(PaintArguments args, bool highlight)
        {
          args.Stream.DrawRectangle(Color.DarkBlue, Instrument.Bounds);
        }

    }
  }
