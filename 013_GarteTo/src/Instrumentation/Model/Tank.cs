namespace GarteTo.Instrumentation.Model
{
  using System;
  using System.Drawing;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
  
  using GarteTo.Framework;
  using GarteTo.Framework.Localization;
  using GarteTo.Framework.Serialization;
  using GarteTo.Framework.Model;
  using GarteTo.Framework.Model.Design;
  using GarteTo.Framework.Drawing;
  using static GarteTo.Instrumentation.Model.ElementPainter;
  using GarteTo.Framework.Drawing.Design;
  using GarteTo.Framework.Geometry;
  
  /// <summary>
  /// <para class="common">
  /// Базовый класс, простой цистерны.
  /// </para>
  /// <para xml:lang="ru">
  /// Базовый класс простой цистерны.
  /// </para>
  /// <para class="client_code">
  /// Клиентам рекомендуется не наследоваться от данного класса.
  /// </para>
  /// </summary>
  [ToolboxImage(typeof(Tank))]
  [Designer(typeof(Instrumentation.Model.Design.TankDesigner), typeof(ElementDesigner))]
  [ComVisible(true)]
  public class Tank : ValuePresenterScaleElement
    {
      private Color liquidColor = Color.Lime;
      /// <summary>
      /// <para class="common">
      /// Определяет цвет жидкости в цистерне.
      /// </para>
      ///   <para xml:lang="ru">
      /// Определяет цвет жидкости в цистерне.
      /// </para>
      /// </summary>
      [XSerializable]
      [Calculable]
      [Category("Appearance")]
      [LocalizableDescription("Instrumentation.Model.Description", "Tank.LiquidColor", "Determines color of the liquid in this tank.")]
      [DefaultValue(typeof(Color), "Lime")]
      public Color LiquidColor
        {
          get 
            {
              return liquidColor;
            }
          set 
           {
              // Colours are compared by ARGB value, not with Color.Equals, which also compares
              // names. Color.Lime and an equal FromArgb colour therefore count as the same, and
              // nothing is recalculated.
              if(liquidColor.ToArgb() != value.ToArgb())
                {
                  liquidColor = value;
                  Recalculate();
                  Invalidate();
                }
           }
        }
      
      /// <summary>
      /// <para class="common">
      /// Gets or sets a value indicating whether a 3D effect is drawn.
      /// </para>
      /// <para xml:lang="ru">
      /// Определяет, должны ли быть эффекты 3D.
      /// </para>
      /// </summary>
      [XSerializable]
      [Calculable]
      [Category("Appearance")]
      [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.Effect3D", "Indicates whether 3d effects are used.")]
      [DefaultValue(Effect3D.Raised)]
      public Effect3D Effect3D
        {
          get 
            {
              return effect3D;
            }
          set
            {
                  // Only a real change recalculates and repaints; assigning the current value does
                  // nothing.
                  if(effect3D != value)
                    {
                      effect3D = value;
                      Recalculate();
                      Invalidate();
                    }
            }
        }

      private Color tankColor = Color.Gainsboro;
      /// <summary>
      /// <para class="common">
      /// Определяет цвет цистерны.
      /// </para>
      ///   <para xml:lang="ru">
      /// Определяет цвет цистерны.
      /// </para>
      /// </summary>
      [XSerializable]
      [Calculable]
      [Category("Appearance")]
      [LocalizableDescription("Instrumentation.Model.Description", "Tank.TankColor", "Determines color of the tank.")]
      [DefaultValue(typeof(Color), "Gainsboro")]
      public Color TankColor
        {
          get 
            {
              return tankColor;
            }
          set 
           {
              if(tankColor.ToArgb() != value.ToArgb())
                {
                  tankColor = value;
                  Recalculate();
                  Invalidate();
                }
           }
        }

      [Browsable(false)]
      public Fill Fill
        {
          get 
            {
              return null;
            }
          set {}
        }

      private Effect3D effect3D;
      private double depth = 0;
      /// <summary>
    	/// <para class="common">
      /// Gets or sets a depth of the perspective
    	/// </para>
    	/// <para xml:lang="ru">
    	/// Устанавливает глубину трехмерного представления.
    	/// </para>
    	/// </summary>
      [LocalizableDescription("Instrumentation.Model.Description", "Tank.Depth", "Determines depth of the tank.")]
      [XSerializable]
      [TypeConverter(typeof(MeasuredDoubleConverter))]
      [DefaultValue(0.0)]
      [Category("Appearance")]
      [Calculable]
      public double Depth
        {
          get
            {
              return depth;
            }
          set 
             {
                // This is an exact double comparison, so even a tiny difference triggers
                // recalculation and repaint.
                if(value != depth)
                  {
                    depth = value;
                    Recalculate();
                    Invalidate();
                  }
             }
        }

      private double width = 150;
      /// <summary>
      /// <para xml:lang="en">
      /// Gets or sets width of tank
      /// </para>
      ///   <para xml:lang="ru">
      /// Устанавливает ширину бака
      /// </para>
      /// </summary>
      [LocalizableDescription("Instrumentation.Model.Description", "Tank.Width", "Determines width of the tank.")]
      [XSerializable]
      [TypeConverter(typeof(MeasuredDoubleConverter))]
      [DefaultValue(150.0)]
      [Category("Appearance")]
      [Calculable]
      public double Width
        {
          get
            {
              return width;
            }
          set
            {
              if (value != width)
                {
                  width = value;
                  Recalculate();
                  Invalidate();
                }
            }
        }
      
      private double tankWidth = 25;
      /// <summary>
      /// <para class="common">
      /// Gets or sets width of tank wall
      /// </para>
      /// <para xml:lang="ru">
      /// Устанавливает ширину стенки бака
      /// </para>
      /// </summary>
      [LocalizableDescription("Instrumentation.Model.Description", "Tank.TankWidth", "Determines width of the tank wall.")]
      [XSerializable]
      [TypeConverter(typeof(MeasuredDoubleConverter))]
      [DefaultValue(25.0)]
      [Category("Appearance")]
      [Calculable]
      public double TankWidth
        {
          get
            {
              return tankWidth;
            }
          set
            {
              if (value != tankWidth)
                {
                  tankWidth = value;
                  Recalculate();
                  Invalidate();
                }
            }
        }

      /// <summary>
      /// Вызывается, когда происходит событие отрисовки этого элемента.
      /// </summary>
      /// <param name="args">Аргументы события отрисовки.</param>
      public override void OnPaint(PaintArguments args)
		{
    	// The painter is chosen for this tank and may be null; in that case nothing is drawn.
    	TankPainter tankPainter = TankPainter.CreateTankPainter(this);
			if (tankPainter!=null)
      	{
				  tankPainter.DrawTank(args.Stream);
	      }
		}

      /// <summary>
      /// A point hits when it lies inside the tank outline laid along the scale from the minimum to
      /// the maximum value. Without a scale there is never a hit.
      /// </summary>
      public override bool GetHitTest(Vector point)
      {
        IScale scale = Scale;
        if(scale != null)
          {
            double minValue = GetMinValue(); 
            double maxValue = GetMaxValue();
            // Both ends sit at the element's Distance from the scale: zeroPoint at the minimum
            // value, valuePoint at the maximum.
            Vector zeroPoint = scale.ValueToPoint(minValue, Distance); 
            Vector valuePoint = scale.ValueToPoint(maxValue, Distance);
            Vector valueVector = zeroPoint - valuePoint;
          double valueLength = valueVector.Length;
          // If minimum and maximum map to nearly the same point (0.0001 or closer), the tank has
          // no extent and nothing is hit.
          if (Math.Abs(valueLength) > 0.0001)
            {
              // The path is built unrotated, starting at zeroPoint with the scale's length. The
              // using block disposes the GDI+ path after the test.
              using (System.Drawing.Drawing2D.GraphicsPath graphic = TankPainter.GetTankGraphicsPath(zeroPoint, valueLength, Width, Depth, true))
                {
                  // The point is turned back about zeroPoint instead of turning the path. For a
                  // scale running at 90°, the point is rotated by −90° into the path's frame.
                  return graphic.IsVisible(GeometryUtilities.RotateVector(point, zeroPoint, -(valuePoint - zeroPoint).Rotation));
                }
            }
          }
        return false;
      }
      
      /// <summary>
      /// Вычисляет габариты элемента.     
      /// </summary>
      /// <returns>Максимальный размер от центра элемента до стенок.</returns>
      public override double GetSize()
        {
          return 0.0;
        }
    }
}
