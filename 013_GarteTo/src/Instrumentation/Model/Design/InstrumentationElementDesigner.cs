/*
 * Base design-time behaviour for instrument elements: it collects control points from properties
 * marked with ControlPointAttribute and lets the user drag one point or move all movable points,
 * with snapping and undo. It also hit-tests those points and paints them as circles over the
 * element drawn to the view's scale. Calls are expected in the order StartDrag, Drag, EndDrag or
 * StartMove, Move, EndMove, because Drag and Move rebuild positions from those remembered at the
 * start plus the offset summed in currentOffset. Each newly added element is also given a name
 * unique within its root.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model.Viewing;
using View = GarteTo.Framework.Model.Viewing.View;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Базовый дизайнер, используемый всеми дизайнерами элементов инструментов для общих действий.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class InstrumentationElementDesigner : ElementDesigner
	{
		/// <summary>
		/// Sum of all drag deltas since the last StartDrag or StartMove, which reset it to empty.
		/// </summary>
		private Vector currentOffset = Vector.Empty;
		/// <summary>
		/// Radius of the point circles, used both for drawing them and for hit-testing.
		/// </summary>
		private const double adornmentRadius = 10;
		/// <summary>
		/// Control-point cache, assigned only in the Points getter on first read, so it is built
		/// once per designer.
		/// </summary>
		private ArrayList points;

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public InstrumentationElementDesigner()
		{
		}

		/// <summary>
		/// Внутреннее свойство, определяющее - является элемент визуальным или нет. По умолчанию - "Да".
		/// </summary>
		public virtual bool VisualElement
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Получить Элемент.
		/// </summary>
		public Element Element
		{
			get
			{
				return base.Element as Element;
			}
		}

        /// <exclude/>
		public ArrayList Points
		{
			get
			{
				// Gathers the element's marked properties first, then the designer's own (such as
				// ScaleElementDesigner.DistancePoint), then the extras from GetControlPoints.
				// GetAdornment returns the first match, so this order decides which point wins
				// where two overlap.
				if ( points == null )
				{
					this.points = new ArrayList();
					PropertyDescriptorCollection properties = TypeDescriptor.GetProperties( this.Element );
					foreach ( PropertyDescriptor property in properties )
					{
						ControlPointAttribute cpa = (ControlPointAttribute)property.Attributes[typeof(ControlPointAttribute)];
						if ( cpa != null )
							this.points.Add( new PointDescriptor( property, cpa, this.Element ) );
					}

					properties = TypeDescriptor.GetProperties( this );
					foreach ( PropertyDescriptor property in properties )
					{
						ControlPointAttribute cpa = (ControlPointAttribute)property.Attributes[typeof(ControlPointAttribute)];
						if ( cpa != null )
							this.points.Add( new PointDescriptor( property, cpa, this ) );
					}

					ArrayList dopPoints = this.GetControlPoints();
					if ( dopPoints != null ) 
						this.points.AddRange( dopPoints );
				}
				return this.points;
			}
		}

		/// <summary>
		/// Получить дополнительные контрольные точки.
		/// </summary>
		public virtual ArrayList GetControlPoints()
		{
			return null;
		}

		/// <summary>
		/// Установить новое уникальное имя.
		/// </summary>
		public virtual void SetNewName()
		{
			// Names are checked against the whole tree, so the walk climbs to the topmost parent
			// first.
			Element root = this.Element;
			while ( root.Parent != null )
				root = root.Parent;

			Element tmp = null;
			string baseName = this.Element.Name;
			// Clearing the name first keeps the lookups below from finding this element itself
			// under its old name.
			this.Element.Name = "";
			// An empty or already taken name is replaced; otherwise the old name is put back
			// unchanged.
			if ( baseName.Length == 0 || root.GetByName( baseName ) != null )
			{
				string newName = this.Element.GetType().Name;
				// The prefix is the localized name for the element's type, falling back to the
				// type name itself. The loop takes the first free number from 1 upward: if Spring1
				// and Spring2 exist, the result is Spring3.
				string prefix = Language.CurrentLanguage.GetString ( "Instrumentation.ElemntsNameAndCategories", newName, newName );
				int index = 0;
				do
				{
					++index;
					tmp = root.GetByName ( prefix + index );
				}
				while ( tmp != null );

				this.Element.Name = prefix + index;
			}
			else
				this.Element.Name = baseName;
		}

		/// <summary>
		/// Вызывается перед началом перетаскивания элемента.
		/// </summary>
		public override void StartDrag ( object adornment )
		{
			// Starts the offset sum at zero and stores the point's current position as OldPosition
			// for Drag and EndDrag.
			this.currentOffset = Vector.Empty;
			PointDescriptor pd = (PointDescriptor)adornment;
			pd.RememberPosition();
		}

		/// <summary>
		/// Вызывается в процессе перетаскивания элемента.
		/// </summary>
		public override void Drag ( object adornment, Vector v )
		{
			PointDescriptor pd = (PointDescriptor)adornment;
			// The position is always rebuilt from the remembered start plus the summed offset, not
			// from the last snapped position, so snapping never accumulates drift. For example,
			// deltas (3,0) then (4,0) give OldPosition + (7,0) before snapping.
			this.currentOffset += v;
			Vector position = pd.OldPosition + this.currentOffset;
			ISnapService snapService = (ISnapService)this.GetService ( typeof (ISnapService) );
			if ( snapService != null )
				pd.Position = snapService.Snap ( position );
			else
				pd.Position = position;
		}

		/// <summary>
		/// Вызывается по окончании перетаскивания элемента.
		/// </summary>
		public override void EndDrag ( object adornment )
		{
			PointDescriptor pd = (PointDescriptor)adornment;
			IUndoStack undoScack = (IUndoStack)this.GetService ( typeof ( IUndoStack ) );
			if ( undoScack != null )
			{
				// An undo command is recorded only when the drag changed the point's position or
				// expression. Without an undo stack nothing is recorded.
				if ( pd.Position != pd.OldPosition || pd.OldExpression != pd.NewExpression )
				{
					undoScack.AddCommand ( pd.GetCommand() );
				}
			}
		}

		/// <summary>
		/// Вызывается перед началом перетаскивания элемента.
		/// </summary>
		public override void StartMove()
		{
			this.currentOffset = Vector.Empty;
			// Only points marked UseInMoveOperation take part; Move and EndMove apply the same
			// filter, so the set stays the same across the gesture.
			foreach ( PointDescriptor p in this.Points )
				if ( p.Attribute.UseInMoveOperation )
					p.RememberPosition();
		}

		/// <summary>
		/// Вызывается в процессе перетаскивания элемента.
		/// </summary>
		public override void Move ( Vector v )
		{
			// Each movable point gets its own remembered position plus the shared offset, so the
			// group shifts together before each point is snapped.
			ISnapService snapService = (ISnapService)this.GetService ( typeof (ISnapService) );
			this.currentOffset += v;
			foreach ( PointDescriptor p in this.Points )
			{
				if ( p.Attribute.UseInMoveOperation )
				{
					Vector position = p.OldPosition + this.currentOffset;
					if ( snapService != null )
						p.Position = snapService.Snap ( position );
					else
						p.Position = position;
				}
			}
		}

		/// <summary>
		/// Вызывается по окончании перетаскивания элемента.
		/// </summary>
		public override void EndMove()
		{
			IUndoStack undoScack = (IUndoStack)this.GetService ( typeof ( IUndoStack ) );
			if ( undoScack != null )
			{
				// The per-point commands are placed between BeginTransaction and Commit so they
				// are committed together. Commit runs even when no point changed.
				undoScack.BeginTransaction();
				foreach ( PointDescriptor p in Points )
				{
					if ( p.Attribute.UseInMoveOperation )
					{
						if ( p.Position != p.OldPosition || p.OldExpression != p.NewExpression )
						{
							undoScack.AddCommand ( p.GetCommand() );
						}
					}
				}
				undoScack.Commit();
			}
		}

		/// <summary>
		/// Определяет реакцию "элемента" на вхождение точки в адорнмент.
		/// </summary>
		public override object GetAdornment ( Vector point, View view )
		{
			// Hit-testing works in element coordinates: the view point is converted first, and the
			// first point closer than adornmentRadius (strictly under 10) is returned. Null means
			// no point was hit.
			Vector elementPoint = view.ToElement ( this.Element, point );
			foreach ( PointDescriptor pd in this.Points )
				if ( ( pd.Position - elementPoint ).Abs() < adornmentRadius )
					return pd;

			return null;
		}
		
		/// <summary>
		/// Возвращает курсор для адорнмента.
		/// </summary>
		public override Cursor GetAdornmentCursor ( object adornment )
		{
			PointDescriptor pd = (PointDescriptor)adornment;
			// Linked and frozen points get their own cursors whatever their mode. Other points
			// pick a cursor from the attribute's PointMode, with the default view cursor for any
			// unlisted mode.
			if ( pd.GetPointType() == PointType.Linked )
				return InstrumentationCursors.ChangePointLink;
			else if ( pd.GetPointType() == PointType.Frozen )
				return InstrumentationCursors.FrozenPoint;
			else
			{
				switch ( pd.Attribute.PointMode )
				{
					case PointMode.MovePoint:
						return InstrumentationCursors.MovePoint;
					case PointMode.Move:
						return InstrumentationCursors.Move;
					case PointMode.SizeWE:
						return InstrumentationCursors.SizeWE;
					case PointMode.SizeNS:
						return InstrumentationCursors.SizeNS;
					case PointMode.SizeNWSE:
						return InstrumentationCursors.SizeNWSE;
					case PointMode.SizeNESW:
						return InstrumentationCursors.SizeNESW;
					case PointMode.Rotate:
						return InstrumentationCursors.Rotate;
					case PointMode.RotatePoint:
						return InstrumentationCursors.RotatePoint;
					default:
						return ViewCursors.Default;
				}
			}
		}

		/// <summary>
		/// Добавить для элемента.
		/// </summary>
		public override void Add(IList list, int position)
		{
			// The element is renamed after the base insertion, so every add yields a name unique
			// within its root.
			base.Add (list, position);
			this.SetNewName();
		}

		/// <summary>
		/// Определить, является ли определённый элемент действительным дочерним элементом.
		/// </summary>
		public override bool IsValidChild(IElement child)
		{
			return true;
		}

		/// <summary>
		/// Является ли указанный элемент допустимым родителем для этого элемента.
		/// </summary>
		public override bool IsValidParent ( ICompositeElement parent )
		{
			return true;
		}

		/// <summary>
		/// Рисует остальные адорнменты. (Выделение, точки для перетаскивания. п).
		/// </summary>
		public override void PaintAdornments ( GraphicStream stream, View view )
		{
            // The outline is painted through ScaledPaint using the element's own shape, the blue
            // selection stroke and no fill. A circle for each control point is drawn on top, all
            // in one group.
            stream.BeginGroup();
			this.ScaledPaint ( stream, view, null, this.GetSelectedStroke(), true, false );
            foreach ( PointDescriptor p in this.Points )
            {
                // Frozen points are red, free points light green, and linked points and any other
                // type yellow.
                Color pointColor = Color.Yellow;
                PointType pointType = p.GetPointType();
                switch ( pointType )
                {
                    case PointType.Frozen:
                        pointColor = Color.Red;
                        break;
                    case PointType.Linked:
                        pointColor = Color.Yellow;
                        break;
                    case PointType.Free:
                        pointColor = Color.LightGreen;
                        break;
                }

                // Point positions are kept in element coordinates and converted to view
                // coordinates before drawing.
                Vector center = view.ToView ( Element, p.Position );
                stream.FillCircle ( pointColor, center, adornmentRadius );
                stream.DrawCircle ( Color.Black, center, adornmentRadius );
            }
            stream.EndGroup();
		}

		/// <summary>
		/// Дополнительный некоторые настройки для Paint методов.
		/// </summary>
		protected void ScaledPaint ( PaintArguments args, View view, Fill fill, Stroke stroke, bool paintElement, bool highlight )
		{
			// The matrix scales element coordinates by the zoom and then shifts them by the view
			// origin: with scale 2 and origin (10,5), the point (3,4) maps to (16,13). The using
			// block disposes the matrix after the group ends.
			using ( System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix() )
			{
				args.Stream.BeginGroup();
                matrix.Translate ( (float)view.Origin.X, (float)view.Origin.Y );
                matrix.Scale ( (float)view.Zoom.Scale, (float)view.Zoom.Scale );
                args.Stream.Transform ( matrix );
                // With paintElement set, the element's own shape is drawn with the given fill and
                // stroke; otherwise PaintContent decides what to draw.
                if (paintElement)
                    Element.OnPaint ( args, fill, stroke );
                else
                    this.PaintContent ( args, highlight );

				args.Stream.EndGroup();
			}
		}
		
		/// <summary>
		/// Рисует с учётом масштаба представления в указанный графический поток.
		/// </summary>
		protected void ScaledPaint(GraphicStream stream, View view, Fill fill, Stroke stroke, bool paintElement, bool highlight)
		{
			this.ScaledPaint ( new PaintArguments(stream, VectorRectangle.Empty), view, fill, stroke, paintElement, highlight );
		}

		/// <summary>
		/// Рисует содержимое элемента с учётом масштаба представления.
		/// </summary>
		/// <param name="args">Аргументы рисования.</param>
		/// <param name="view">Представление.</param>
		/// <param name="highlight">Выделить этот элемент или нет.</param>
		public virtual void Paint(PaintArguments args, View view, bool highlight)
		{
			// No fill or stroke is passed, since this path draws through PaintContent.
			this.ScaledPaint ( args, view, null, null, false, highlight );
		}

        /// <exclude/>
		public override void PaintHighlights(GraphicStream stream, GarteTo.Framework.Model.Viewing.View view)
		{
			// Draws the highlighted content before the base highlights.
			this.Paint ( new PaintArguments( stream, new VectorRectangle() ), view, true );
			base.PaintHighlights (stream, view);
		}

        /// <exclude/>
		static internal double GetHighlighStrokeWidth()
		{
			return 15;
		}

        /// <exclude/>
		static internal double GetHighlighStrokeWidth( Stroke baseStroke )
		{
			// The highlight stroke is the base stroke's width plus 15: a 2-wide stroke gives 17,
			// and no stroke gives 15.
			if ( baseStroke != null )
				return baseStroke.Width + GetHighlighStrokeWidth();
			else
				return GetHighlighStrokeWidth();
		}

		/// <summary>
		/// Рисует элемент на View в зависимости от выделений.
		/// </summary>
		/// <param name="args">Аргументы рисования.</param>
		/// <param name="highlight">Выделить этот элемент или нет.</param>
		protected virtual void PaintContent ( PaintArguments args, bool highlight )
		{
			// The base version draws nothing unless highlight is set. With it, the element is
			// redrawn with the highlight fill and the widened stroke.
			if( highlight )
				Element.OnPaint ( args, GetHighlightFill(), GetHighlightStroke() );
		}

		/// <exclude/>
		[ExcludeDocumentation]
		protected void DrawArrow( GraphicStream stream, Stroke stroke, Vector sPoint, Vector ePoint )
		{
			stream.DrawLine ( stroke, sPoint, ePoint );

			// v1 is half the shaft. The two head lines start at the shaft's midpoint shifted
			// either way by half of v1's perpendicular and meet at ePoint.
			Vector v1 = (ePoint - sPoint) / 2;
			Vector v2 = v1.GetPerpendicular() / 2;
			stream.DrawLine( stroke, sPoint + v1 + v2, ePoint );
			stream.DrawLine( stroke, sPoint + v1 - v2, ePoint );
		}
		
		/// <exclude/>
		[ExcludeDocumentation]
		protected void DrawMovingPoint( GraphicStream stream, Vector center )
		{
			SimpleStroke lineType = new SimpleStroke( LineStyle.Solid, Color.Blue, 1 );
			// Four 35-unit arrows from the centre, along +y, -y, +x and -x.
			this.DrawArrow( stream, lineType, center, center + new Vector( 0, 35 ));
			this.DrawArrow( stream, lineType, center, center + new Vector( 0, -35 ));
			this.DrawArrow( stream, lineType, center, center + new Vector( 35, 0 ));
			this.DrawArrow( stream, lineType, center, center + new Vector( -35, 0 ));
		}
		
		/// <exclude/>
		[ExcludeDocumentation]
		protected void PaintRotatePoint( GraphicStream stream, Vector center, Vector point )
		{
			const double lineLength = 35.0;
			// The two arrows run from point, 35 units each way, perpendicular to the line from
			// center.
			Vector line = point - center;
			Vector perpendicular = line.GetPerpendicular();
			perpendicular.Length = lineLength;
			SimpleStroke lineStroke = new SimpleStroke( LineStyle.Solid, Color.Blue, 1 );
			this.DrawArrow( stream, lineStroke, point, point + perpendicular );
			this.DrawArrow( stream, lineStroke, point, point - perpendicular );
		}

		/// <exclude/>
		protected bool ElementSelected()
		{
			ISelection selection = (ISelection)this.Provider.GetService ( typeof (ISelection) );
			// A missing selection service counts as not selected.
			return selection != null && selection.SelectedObjects.Contains (Element);
		}
		
		/// <exclude/>
		protected Stroke GetSelectedStroke()
		{
			return new SimpleStroke ( LineStyle.Solid, Color.Blue, 1 );
		}

		/// <exclude/>
		protected Fill GetHighlightFill()
		{
			// Half-transparent red when the element is selected and half-transparent green
			// otherwise; the stroke below uses the same colours.
			if ( this.ElementSelected() )
				return new SolidFill ( Color.FromArgb ( 127, 136, 000, 000 ) );
			else
				return new SolidFill ( Color.FromArgb ( 127, 000, 136, 000 ) );
		}

		/// <exclude/>
		protected Stroke GetHighlightStroke()
		{
			if ( this.ElementSelected() )
				return new SimpleStroke ( LineStyle.Solid, Color.FromArgb ( 127, 136, 000, 000 ), GetHighlighStrokeWidth( Element.Stroke ) );
			else
				return new SimpleStroke ( LineStyle.Solid, Color.FromArgb ( 127, 000, 136, 000 ), GetHighlighStrokeWidth( Element.Stroke ) );
		}
			
		/// <summary>
		/// Когда элемент был добавлен в ElementCollection
		/// </summary>
		public override void InitNew()
		{
			base.InitNew ();
			// The default instrument style is set after the base initialisation.
			Element.Style = Instrument.DefaultStyleName;
		}

	}
}
