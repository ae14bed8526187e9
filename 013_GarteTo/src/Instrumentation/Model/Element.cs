/*
 * Abstract base of the instrument elements, combining appearance, behaviour, expression evaluation
 * and tree links. Each element knows only its Parent; Instrument, style lookup, expression names,
 * invalidation and mouse events all climb that chain upward, while Composite supplies the downward
 * links. Fill and Stroke fall back to the named style when no local value is set. Calculate writes
 * expression results into properties by reflection under the re-entrancy guard in Recalculate.
 * Mouse events on an active element are raised locally and then passed to the parent unless
 * bubbling is broken, and a static ControlTypes list records the types offered in the palette.
 */
namespace GarteTo.Instrumentation.Model
{
    using GarteTo.Framework;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Expressions;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Serialization;
    using GarteTo.Instrumentation;
    using GarteTo.Instrumentation.Model.Design;
    using GarteTo.Instrumentation.Model.Specialized;
    using GarteTo.Instrumentation.Styles;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComVisible(true), Designer(typeof(InstrumentationElementDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
    public abstract class Element : IElement, IActiveElement, IExpressionSite, IDisposable
    {
        /// <summary>
        /// When true, this element still raises its own mouse events but does not forward them to
        /// Parent, so no ancestor sees them.
        /// </summary>
        [Calculable, DefaultValue(false), LocalizableDescription("Instrumentation.Model.Description", "Element.BreakEventsBubbling", "Indicates whether events is passed to parent."), XSerializable, Category("Behaviour")]
        public bool BreakEventsBubbling
        {
            get
            {
                return this.breakEventsBubbling;
            }
            set
            {
                this.breakEventsBubbling = value;
            }
        }

        /// <summary>
        /// A change triggers an immediate Recalculate; while true, every Recalculate of this
        /// element is followed by a recalculation of the whole Instrument.
        /// </summary>
        [DefaultValue(false), Category("Behaviour"), XSerializable, LocalizableDescription("Instrumentation.Model.Description", "Element.RecalculateAll", "Indicates whether expressions are recalculated for all the elements or for this element only.")]
        public bool RecalculateAll
        {
            get
            {
                return this.recalculateAll;
            }
            set
            {
                if (this.recalculateAll != value)
                {
                    this.recalculateAll = value;
                    this.Recalculate();
                }
            }
        }

        /// <summary>
        /// Used by GetByName, SetValue and GetValue to find elements; nothing here checks that
        /// names are unique.
        /// </summary>
        [XSerializable, Category("Design"), LocalizableDescription("Instrumentation.Model.Description", "Element.Name", "The element's name.")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// A change goes through OnVisibleChanged, which recalculates and invalidates; an invisible
        /// element is skipped by Paint and by hit testing.
        /// </summary>
        [GarteTo.Framework.Serialization.XSerializable, LocalizableDescription("Instrumentation.Model.Description", "Element.Visible", "Indicates whether the element is displayed."), Category("Appearance"), Calculable, DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.OnVisibleChanged();
                }
            }
        }

        /// <summary>
        /// An inactive element neither raises its mouse events nor forwards them, so it also cuts
        /// off bubbling from any descendant below it.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "Element.Active", "Indicates whether events are passed to this element."), DefaultValue(true), Category("Behaviour"), XSerializable, Calculable]
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                if (this.active != value)
                {
                    this.active = value;
                    this.Recalculate();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Any ICompositeElement that is not a Composite becomes null through the cast, which
        /// detaches the element rather than failing.
        /// </summary>
        ICompositeElement IElement.Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.Parent = value as Composite;
            }
        }

        [Browsable(false)]
        public Composite Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                // OnParentChanged runs only on a real change; the Composite collection handlers
                // are what set and clear this value.
                if (this.parent != value)
                {
                    this.parent = value;
                    this.OnParentChanged();
                }
            }
        }

        /// <summary>
        /// Climbs the parent chain to the first element that is an Instrument; a detached subtree
        /// yields null, which makes GetStyle return null and makes Recalculate skip the
        /// RecalculateAll step.
        /// </summary>
        [Browsable(false)]
        public Instrument Instrument
        {
            get
            {
                if (this is Instrument)
                {
                    return (this as Instrument);
                }
                if (this.Parent != null)
                {
                    return this.Parent.Instrument;
                }
                return null;
            }
        }

        /// <summary>
        /// Holds only the style's name; the Style object is looked up through the Instrument each
        /// time Fill, Stroke or GetStyle needs it.
        /// </summary>
        [GarteTo.Framework.Serialization.XSerializable, Editor(typeof(StyleEditor), typeof(UITypeEditor)), DefaultValue(""), Category("Appearance"), Calculable, LocalizableDescription("Instrumentation.Model.Description", "Element.Style", "The name of the style used.")]
        public string Style
        {
            get
            {
                return this.style;
            }
            set
            {
                if (this.style != value)
                {
                    this.style = value;
                    this.OnStyleChanged();
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance"), Calculable, LocalizableDescription("Instrumentation.Model.Description", "Element.Fill", "The Fill object that is used for painting."), XSerializable]
        public Fill Fill
        {
            get
            {
                // Only an unset local fill falls back to the style's Fill; with neither a local
                // fill nor a resolvable style, the result is null.
                if (this.fill == null)
                {
                    Style style = this.GetStyle();
                    if (style != null)
                    {
                        return style.Fill;
                    }
                }
                return this.fill;
            }
            set
            {
                if (this.fill != value)
                {
                    // The stored value is whatever Atom.GetImmutableOrNull returns for the
                    // assigned object, cast to Fill.
                    this.fill = (Atom.GetImmutableOrNull(value) as Fill);
                    this.OnFillChanged();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows the ComponentModel ShouldSerialize/Reset naming pattern: only a locally set fill
        /// counts, so a fill supplied by the style is not written out.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), ExcludeDocumentation]
        public bool ShouldSerializeFill()
        {
            return this.fill != null;
        }

        [EditorBrowsable(EditorBrowsableState.Never), ExcludeDocumentation]
        public void ResetFill()
        {
            // Clearing the local fill through the setter restores the style fallback and raises
            // the same change and invalidate calls.
            this.Fill = null;
        }

        protected virtual void OnFillChanged()
        {
        }

        protected virtual void OnStrokeChanged()
        {
        }

        [Calculable, Category("Appearance"), XSerializable, LocalizableDescription("Instrumentation.Model.Description", "Element.Stroke", "The Stroke object that is used for painting.")]
        public Stroke Stroke
        {
            get
            {
                // Same fallback rule as Fill: the local stroke first, then the style's Stroke,
                // otherwise null.
                if (this.stroke == null)
                {
                    Style style = this.GetStyle();
                    if (style != null)
                    {
                        return style.Stroke;
                    }
                }
                return this.stroke;
            }
            set
            {
                if (this.stroke != value)
                {
                    // Stored in the form returned by Atom.GetImmutableOrNull, as with Fill.
                    this.stroke = (Atom.GetImmutableOrNull(value) as Stroke);
                    this.OnStrokeChanged();
                    this.Invalidate();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), ExcludeDocumentation]
        public bool ShouldSerializeStroke()
        {
            // Only a locally set stroke is reported for serialization.
            return this.stroke != null;
        }

        [EditorBrowsable(EditorBrowsableState.Never), ExcludeDocumentation]
        public void ResetStroke()
        {
            this.Stroke = null;
        }

        /// <summary>
        /// Bindings evaluated by Calculate; each names a property of this element's runtime type.
        /// </summary>
        [XSerializable, Browsable(false)]
        public ExpressionBindingCollection Expressions
        {
            get
            {
                return this.expressions;
            }
        }

        /// <summary>
        /// Applied by Paint to the drawing stream before OnPaint, so each element sets its own
        /// antialiasing mode.
        /// </summary>
        [XSerializable, Category("Appearance"), LocalizableDescription("Instrumentation.Model.Description", "Element.Smooth", "Indicates whether antialiasing is used."), DefaultValue(true)]
        public bool Smooth
        {
            get
            {
                return this.smooth;
            }
            set
            {
                if (this.smooth != value)
                {
                    this.smooth = value;
                    this.Invalidate();
                }
            }
        }
        
        private bool breakEventsBubbling;
        /// <summary>
        /// Palette of element types, filled by the static constructor and extended by AddElement
        /// and RegisterType; only the field reference is readonly, the public list itself can be
        /// changed and has no duplicate check.
        /// </summary>
        public static readonly ArrayList ControlTypes;
        private bool recalculateAll;
        private Composite parent;
        private Fill fill;
        private Stroke stroke;
        private string name = string.Empty;
        private bool visible = true;
        private bool active = true;
        /// <summary>
        /// Distinct key objects under which each mouse event's handlers are stored in the events
        /// list.
        /// </summary>
        private static readonly object EventMouseDown;
        private static readonly object EventMouseLeave;
        private static readonly object EventMouseEnter;
        private static readonly object EventMouseMove;
        private static readonly object EventMouseUp;
        private string style = string.Empty;
        private ExpressionBindingCollection expressions = new ExpressionBindingCollection();
        private bool smooth = true;
        /// <summary>
        /// Re-entrancy flag set while Recalculate runs, so property setters that call Recalculate
        /// during Calculate return at once.
        /// </summary>
        private bool calculating;

        /// <summary>
        /// Creates the event keys before any instance can subscribe, then fills the palette in
        /// insertion order, which leaves the final ScaleTitle entry apart from the other Scale
        /// Elements entries.
        /// </summary>
        static Element()
        {
            EventMouseDown = new object();
            EventMouseLeave = new object();
            EventMouseEnter = new object();
            EventMouseMove = new object();
            EventMouseUp = new object();


            //Structure
            Element.ControlTypes = new ArrayList();
            Element.ControlTypes.Add(new CategoryType("Structure", typeof(Joint), 1));
            Element.ControlTypes.Add(new CategoryType("Structure", typeof(Guide), 1));
            Element.ControlTypes.Add(new CategoryType("Structure", typeof(Scale), 1));
            Element.ControlTypes.Add(new CategoryType("Structure", typeof(Slider), 1));
            Element.ControlTypes.Add(new CategoryType("Structure", typeof(PushButton), 1));
            Element.ControlTypes.Add(new CategoryType("Structure", typeof(Group), 0));

            //Primitives
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Line), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Circle), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Ellipse), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Rectangle), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(RoundedRectangle), 1));

            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Frame), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Picture), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(PictureSet), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Label), 1));

            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Arc), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(Pie), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(RingSector), 1));
            Element.ControlTypes.Add(new CategoryType("Primitives", typeof(TruncatedEllipse), 0));

            //Scale Elements
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(ScaleLabels), 1));
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(ScaleMarks), 1));
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(Ticks), 1));
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(CustomLabels), 1));
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(RangedLevel), 0));
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(LinearLevel), 0));
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(Tank), 0));

            //Advanced
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Needle), 1));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(CircularNotches), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(LinearNotches), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Spring), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Star), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Polygon), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Highlight), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Gear), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Digits), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(Odometer), 0));
            Element.ControlTypes.Add(new CategoryType("Advanced", typeof(DigitalText), 0));

            //Scale Elements
            Element.ControlTypes.Add(new CategoryType("Scale Elements", typeof(ScaleTitle), 0));
        }

        protected Element()
        {
        }

        /// <summary>
        /// Uses the two-argument CategoryType constructor, so the entry gets priority 0;
        /// RegisterType does the same.
        /// </summary>
        public static void AddElement(string categoryType, Type type)
        {
            Element.ControlTypes.Add(new CategoryType(categoryType, type));
        }

        /// <summary>
        /// Called per child by Composite.OnPaint: an invisible element draws nothing, and the
        /// smoothing mode is set before every element draws because siblings may differ.
        /// </summary>
        public void Paint(PaintArguments args)
        {
            if (this.Visible)
            {
                args.Stream.SetSmoothMode(this.smooth);
                this.OnPaint(args);
            }
        }

        /// <summary>
        /// Drawing hook for leaf elements; receives the effective fill and stroke resolved by the
        /// one-argument overload, either of which may be null.
        /// </summary>
        public virtual void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
        {
        }

        public virtual void OnPaint(PaintArguments args)
        {
            // Reads Fill and Stroke through their getters so the style fallbacks apply; Composite
            // overrides this overload instead.
            OnPaint(args, Fill, Stroke);
        }

        /// <summary>
        /// Returns the smallest rectangle that bounds an element. 
        /// </summary>
        /// <returns>The smallest rectangle that bounds an element</returns>
        public virtual VectorRectangle GetBoundedBox()
        {
            // With this default, Invalidate() passes an empty rectangle up the chain.
            return VectorRectangle.Empty;
        }

        /// <summary>
        /// Returns true if an element contains a point; otherwise returns false
        /// </summary>
        /// <param name="point">The coordinate of a point</param>
        /// <returns>true if an element contains a point; otherwise - false.</returns>
        public virtual bool GetHitTest(Vector point)
        {
            // With this default the element is never hit, so the base GetElementAt never returns
            // it.
            return false;
        }

        /// <summary>
        /// Returns this element only when it is visible and hit; Composite searches its children
        /// before this.
        /// </summary>
        public virtual IElement GetElementAt(Vector point)
        {
            if (this.Visible && this.GetHitTest(point))
            {
                return this;
            }
            return null;
        }

        public virtual void Invalidate()
        {
            // Invalidates the area from GetBoundedBox, so overriding GetBoundedBox also changes
            // what gets repainted.
            this.Invalidate(this.GetBoundedBox());
        }

        public virtual void Invalidate(VectorRectangle rectangle)
        {
            // The base version only forwards the rectangle unchanged to the parent; an element
            // with no parent drops it unless an override handles it.
            if (this.Parent != null)
            {
                this.Parent.Invalidate(rectangle);
            }
        }

        void IActiveElement.DoMouseDown(MouseArguments args)
        {
            // Raises this element's handlers, then forwards the same args through the parent's
            // explicit interface, where the parent's own Active and BreakEventsBubbling are
            // checked in turn; the other four Do methods follow this same rule.
            if (this.Active)
            {
                this.OnMouseDown(args);
                if (this.Parent != null && !BreakEventsBubbling)
                {
                    ((IActiveElement)this.Parent).DoMouseDown(args);
                }
            }
        }

        void IActiveElement.DoMouseLeave(MouseArguments args)
        {
            if (this.Active)
            {
                this.OnMouseLeave(args);
                if (this.Parent != null && !BreakEventsBubbling)
                {
                    ((IActiveElement)this.Parent).DoMouseLeave(args);
                }
            }
        }

        void IActiveElement.DoMouseEnter(MouseArguments args)
        {
            if (this.Active)
            {
                this.OnMouseEnter(args);
                if (this.Parent != null && !BreakEventsBubbling)
                {
                    ((IActiveElement)this.Parent).DoMouseEnter(args);
                }
            }
        }

        void IActiveElement.DoMouseMove(MouseArguments args)
        {
            if (this.Active)
            {
                this.OnMouseMove(args);
                if (this.Parent != null && !BreakEventsBubbling)
                {
                    ((IActiveElement)this.Parent).DoMouseMove(args);
                }
            }
        }

        void IActiveElement.DoMouseUp(MouseArguments args)
        {
            if (this.Active)
            {
                this.OnMouseUp(args);
                if (this.Parent != null && !BreakEventsBubbling)
                {
                    ((IActiveElement)this.Parent).DoMouseUp(args);
                }
            }
        }

        protected virtual void OnMouseDown(MouseArguments args)
        {
            // Handlers live in the EventHandlerList under the static key; the lookup gives null
            // when nobody has subscribed.
            MouseEventHandler handler = (MouseEventHandler)this.events[EventMouseDown];
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnMouseLeave(MouseArguments args)
        {
            MouseEventHandler handler = (MouseEventHandler)this.events[EventMouseLeave];
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnMouseEnter(MouseArguments args)
        {
            MouseEventHandler handler = (MouseEventHandler)this.events[EventMouseEnter];
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnMouseMove(MouseArguments args)
        {
            MouseEventHandler handler = (MouseEventHandler)this.events[EventMouseMove];
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnMouseUp(MouseArguments args)
        {
            MouseEventHandler handler = (MouseEventHandler)this.events[EventMouseUp];
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// A MouseDown event occurs when a pointing device button is pressed while the cursor is on an element.
        /// </summary>
        public event MouseEventHandler MouseDown
        {
            add
            {
                // AddHandler combines delegates under the shared key, so every subscriber on this
                // element is called.
                this.Events.AddHandler(EventMouseDown, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventMouseDown, value);
            }
        }

        /// <summary>
        /// A MouseLeave event occurs when a pointing device is moved away from an element and the element is not the parent element of any other element.
        /// </summary>
        public event MouseEventHandler MouseLeave
        {
            add
            {
                this.Events.AddHandler(EventMouseLeave, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventMouseLeave, value);
            }
        }

        /// <summary>
        /// A MouseEnter event occurs when a pointing device is moved onto an element.
        /// </summary>
        public event MouseEventHandler MouseEnter
        {
            add
            {
                this.Events.AddHandler(EventMouseEnter, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventMouseEnter, value);
            }
        }

        /// <summary>
        /// A MouseMove event occurs when a pointing device is moved while it is over an element.
        /// </summary>
        public event MouseEventHandler MouseMove
        {
            add
            {
                this.Events.AddHandler(EventMouseMove, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventMouseMove, value);
            }
        }

        /// <summary>
        /// A MouseUp event occurs when a pointing device button is released while the cursor is on an element.
        /// </summary>
        public event MouseEventHandler MouseUp
        {
            add
            {
                this.Events.AddHandler(EventMouseUp, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventMouseUp, value);
            }
        }

        /// <summary>
        /// Exposes the handler list so subclasses can keep further events under keys of their own.
        /// </summary>
        [ExcludeDocumentation]
        protected EventHandlerList Events
        {
            get
            {
                return this.events;
            }
        }

        /// <summary>
        /// One handler list per instance, so subscribers on one element are never called for
        /// another.
        /// </summary>
        private EventHandlerList events = new EventHandlerList();

        /// <summary>
        /// Evaluates each binding against this element and writes the result, by reflection, into
        /// the named public property of the runtime type. A null result leaves the property
        /// unchanged. Any exception is swallowed, including the one from a binding that names no
        /// such property, where info is null, so a broken binding keeps the previous value. Setters
        /// run normally, so a bound Visible or Active calls Recalculate, which the calculating flag
        /// turns into a no-op.
        /// </summary>
        protected virtual void Calculate()
        {
            Type type = this.GetType();

            foreach (ExpressionBinding ex in this.Expressions)
            {
                PropertyInfo info = type.GetProperty(ex.PropertyName);
                try
                {
                    // Evaluation receives the target property's type and this element, which
                    // implements IExpressionSite.
                    object val = ex.Evaluate(info.PropertyType, this);
                    if (val != null)
                        info.SetValue(this, val, null);
                }
                catch (Exception)
                {
                }
            }
        }

        protected virtual void OnStyleChanged()
        {
        }

        /// <summary>
        /// While calculating is set, a nested call for this element returns at once, so if the
        /// instrument-wide pass reaches this element again it is skipped. Example: with
        /// RecalculateAll true, Calculate runs, then Instrument.Recalculate, and only then is the
        /// flag cleared. Clearing it in finally keeps an exception from leaving the element locked.
        /// </summary>
        public void Recalculate()
        {
            if (!this.calculating)
            {
                this.calculating = true;
                try
                {
                    this.Calculate();
                    if (RecalculateAll && Instrument != null)
                        Instrument.Recalculate();
                }
                finally
                {
                    this.calculating = false;
                }
            }
        }

        /// <summary>
        /// Styles are owned by the Instrument; in this base version a detached element always gets
        /// null, so Fill and Stroke return only their local values.
        /// </summary>
        public virtual Style GetStyle(string name)
        {
            Instrument instrument = this.Instrument;
            if (instrument != null)
            {
                return instrument.GetStyle(name);
            }
            return null;
        }

        public Style GetStyle()
        {
            return this.GetStyle(this.Style);
        }

        protected virtual void OnParentChanged()
        {
        }

        protected virtual void OnVisibleChanged()
        {
            // Recalculates before invalidating, so bound properties are updated before the repaint
            // request.
            this.Recalculate();
            this.Invalidate();
        }

        /// <summary>
        /// Registers new Element or Composite to be showed on the form
        /// </summary>
        /// <param name="category">Category</param>
        /// <param name="type">Type of the Element or Composite to be showned on the form</param>
        public static void RegisterType(string category, Type type)
        {
            ControlTypes.Add(new CategoryType(category, type));
        }

        /// <summary>
        /// An entry of the element types palette.
        /// </summary>
        public struct CategoryType
        {
            /// <summary>
            ///  The name of element group
            /// </summary>
            public readonly string CategoryName;

            /// <summary>
            /// The object's type.
            /// </summary>
            public readonly Type Type;

            /// <summary>
            /// The priority in the ControlTypes palette.
            /// </summary>
            [ExcludeDocumentation]
            public readonly int Priority;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="categoryName">The categoey's name.</param>
            /// <param name="type">The type which to be used as source for fields and properties.</param>
            public CategoryType(string categoryName, Type type)
                : this(categoryName, type, 0)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="categoryName">The categoey's name.</param>
            /// <param name="type">The type which to be used as source for fields and properties.</param>
            /// <param name="priority">Priority in ControlTypes paletter.</param>
            public CategoryType(string categoryName, Type type, int priority)
            {
                this.CategoryName = categoryName;
                this.Type = type;
                this.Priority = priority;
            }
        }


        /// <summary>
        /// Expression name lookup climbs the parent chain until an override answers; at the root
        /// without one the result is null. GetFunction takes the same path.
        /// </summary>
        public virtual object GetObject(string name)
        {
            if (Parent != null)
                return Parent.GetObject(name);
            return null;
        }

        public virtual IFunction GetFunction(string name)
        {
            if (Parent != null)
                return Parent.GetFunction(name);
            return null;
        }
        #region Name Space

        //Get element by his name in the trees of controls
        public virtual Element GetByName(string name)
        {
            // This base version checks only this element; Composite extends the search to its
            // subtree.
            if (this.Name == name)
                return this;
            return null;
        }

        private System.Reflection.PropertyInfo GetPropertyInfo(string elementName, string propertyName, out Element element)
        {
            // Lookup reaches only this element and what its GetByName finds below it. It uses the
            // public properties of the found element's runtime type, and an unknown element or
            // property name throws through the exception builder rather than returning null.
            element = GetByName(elementName);
            if (element == null)
                throw (InstrumentationExceptionBuilder.UnknowElement(elementName));

            PropertyInfo info = element.GetType().GetProperty(propertyName);
            if (info == null)
                throw (InstrumentationExceptionBuilder.UnknowProperty(propertyName));

            return info;
        }

        [ExcludeDocumentation]
        public void SetValue(string elementName, string propertyName, object value)
        {
            Element element;
            PropertyInfo info = GetPropertyInfo(elementName, propertyName, out element);

            // Goes through the property setter, so side effects such as Recalculate and Invalidate
            // run; a value of the wrong type makes PropertyInfo.SetValue throw.
            info.SetValue(element, value, null);
        }

        [ExcludeDocumentation]
        public object GetValue(string elementName, string propertyName)
        {
            Element element;
            PropertyInfo info = GetPropertyInfo(elementName, propertyName, out element);
            return info.GetValue(element, null);
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            // After Dispose(true), the finalizer is suppressed so cleanup does not run a second
            // time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Element()
        {
            // Runs only if Dispose was never called; passing false tells overrides not to touch
            // other managed objects, which is why Composite leaves its children alone here.
            this.Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

    }
}
