namespace GarteTo.Instrumentation.Model
{
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;

  using GarteTo.Framework;
  using GarteTo.Framework.Drawing;
  using GarteTo.Framework.Drawing.Design;
  using GarteTo.Framework.Geometry;
  using GarteTo.Framework.Localization;
  using GarteTo.Framework.Model;
  using GarteTo.Framework.Serialization;


  /// <summary>
  /// <para class="common">
  /// Базовый класс элемента "дуга".
  /// </para>
  /// <para xml:lang="ru">
  /// Базовый класс элемента "дуга".
  /// </para>
  /// <para class="client_code">
  /// Использование данного класса элементом инструментирования является устаревшим, 
  /// так как в данный класс не включен элемент краски. Для работы с дугами 
  /// рекомендуется использовать класс <see cref="GarteTo.Instrumentation.Model.ArcBase"/>.
  /// </para>
  /// </summary>
  [ComVisible(true)]
  public class Arc : ArcBase
    {
      /// <summary>
      /// <para xml:lang="ru">Возвращает или устанавливает заполнение дуги. Не используется.</para>
      /// <para xml:lang="en">Gets or sets the arc's fill. Obsolete.</para>
      /// </summary>
      [Browsable(false)]
      public Fill Fill
        {
          get 
            {
              return null;
            }
          set {}
        }

      /// <summary>
      /// The point hits when it lies within the tolerance band around the arc given by Bounds,
      /// Angle, StartAngle and SweepAngle.
      /// </summary>
      public override bool GetHitTest(GarteTo.Framework.Drawing.Vector point)
      {
        // The tolerance is never below 5. A thick stroke widens it to half the stroke plus 1:
        // stroke 12 gives max(5, 7) = 7, and stroke 4 stays at 5.
        double width = 5;
        if (null != Stroke)
          {
            width = Math.Max(width, Stroke.Width / 2.0 + 1);
          }
        return GeometryUtilities.IsArcIncludePoint(point, Bounds, Angle, StartAngle, SweepAngle, width);
      }

    }
}
