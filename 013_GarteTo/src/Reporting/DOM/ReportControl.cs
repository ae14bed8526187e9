/*
 * Base behaviour shared by report controls, used both for the design-time template and for the
 * rendered copy. All layout goes through Bounds, which Location, Size, PageLocation and PageBounds
 * read and write, so overrides of ReCalculateBounds and OnSizeChanged see every change. Document,
 * Page, Engine and inherited style names are found by walking up the Parent chain. Prepare raises
 * the Generate event and then fixes RenderHeight, and PopulateProperties and RenderLocation copy
 * template values onto a production control that CreateBlankControl supplies. A static constructor
 * fills the shared ControlTypes registry once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using GarteTo.Framework;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM.Olap;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents the base class for all controls which are used in reports.
	/// </summary>
	[NeedRegister]
    [DefaultBindingProperty("StyleName")]
    [ToolboxItemFilter("ReportSharpShooter")]
    public class ReportControl : ReportComponent
	{
        /// <summary>
        /// Default template size, 25 mm wide by 10 mm high, converted into the internal unit used
        /// by all Vector values in this class.
        /// </summary>
        protected Vector defaultSize = new Vector(
            Unit.Convert(25, Unit.Millimeter, Unit.InternalUnit),
            Unit.Convert(10, Unit.Millimeter, Unit.InternalUnit));

        [Category("Layout")]
        [Browsable(false)]
        internal virtual Vector DefaultSize
        {
            get { return defaultSize; }
            set { defaultSize = value; }
        }

        #region bounds

        /// <summary>
        /// Backing store for Bounds, with its location relative to the parent; it is read through
        /// the Bounds getter so that ReCalculateBounds can adjust it first.
        /// </summary>
        private VectorRectangle bounds;

        [Category("Layout")]
        [Browsable(false)]
        public virtual VectorRectangle Bounds
        {
            get
            {
                // Every read passes the stored rectangle through the virtual ReCalculateBounds and
                // keeps the result, so a subclass can correct its bounds lazily; the base returns
                // it unchanged.
                bounds = ReCalculateBounds(bounds);
                return bounds;
            }
            set
            {
                // OnSizeChanged fires only when the size really differs, and only after the new
                // rectangle is stored, so the hook sees the new Bounds; a pure move assigns
                // without the callback.
                if (bounds.Size != value.Size)
                {
                    this.bounds = value;
                    OnSizeChanged();
                }
                else
                    this.bounds = value;
            }
        }

        #endregion
        #region LocationSize properties

        [ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.Location",
                                 "Indicates the control's top-left corner position within the parent control.")]
        [XSerializable]
        [Category("Layout")]
        public Vector Location
        {
            get { return Bounds.Location; }
            set
            {
                // Rebuilds the rectangle with the current Size so that moving goes through the
                // Bounds setter; because the size is unchanged, OnSizeChanged is not raised.
                this.Bounds = new VectorRectangle(
                    value, Size);
            }
        }

        [Category("Layout")]
        [XSerializable]
        [ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.Size",
             "Indicates the  the size of the control.")]
        public Vector Size
        {
            get { return Bounds.Size; }
            set
            {
                // Setting an equal size does not rebuild Bounds; the Bounds setter repeats the
                // size check before calling OnSizeChanged.
                if (value != Bounds.Size)
                {
                    this.Bounds = new RectangleF(
                        Location, value);
                }
            }
        }

        #endregion

        #region PageLocationSize

        /// <summary>
        /// Indicates the control's top-left corner position from the page's top edge.
        /// </summary>
        [Browsable(false)]
        public Vector PageLocation
        {
            get
            {
                // Adds up Location along the chain of ReportControl parents and stops at a null
                // parent or at the first parent that is not a ReportControl. Example: a parent at
                // (10,20) whose own parent is not a ReportControl, with a child at (5,5), gives
                // (15,25).
                if ((Parent == null) || !(Parent is ReportControl))
                {
                    return Location;
                }
                ReportControl parent = Parent as ReportControl;
                return Location + parent.PageLocation;
            }
            set
            {
                // PageLocation - Location is the parents' accumulated offset, so the new Location
                // is the target minus that offset. Example: with an offset of (10,20) and a target
                // of (30,40), Location becomes (20,20).
                Location = -(PageLocation - Location) + value;
            }
        }

        [Browsable(false)]
        public VectorRectangle PageBounds
        {
            get
            {
                return new VectorRectangle(PageLocation, Size);
            }
            set
            {
                // Each setter keeps the other half of Bounds, so this is a move followed by a
                // resize, and the resize may raise OnSizeChanged.
                PageLocation = value.Location;
                Size = value.Size;
            }
        }
        #endregion

        #region bookmark

        private string bookmark = string.Empty;

        [LocalizableDescription("Reporting.Descriptions", "ReportControl.Bookmark",
             "Determines the bookmark for the control.")]
        [Category("Navigation")]
        [DefaultValue("")]
        [XSerializable]
        [ReportBindable]
        public string Bookmark
        {
            get { return bookmark; }
            set { bookmark = value; }
        } 
        #endregion
        #region hyperlink

        private string hyperlink = string.Empty;

        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.Hyperlink",
             "Determines the hyperlink for the control.")]
        [DefaultValue("")]
        [Category("Navigation")]
        [ReportBindable]
        public string Hyperlink
        {
            get { return hyperlink; }
            set { hyperlink = value; }
        }
        #endregion
        #region tooltip

        private string toolTip = string.Empty;

        [Category("Appearance")]
        [XSerializable]
        [Editor(typeof(TextEditor), typeof(UITypeEditor))]
        [ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.ToolTip",
             "Determines the tooltip for the control.")]
        [DefaultValue("")]
        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }
        #endregion
        #region tag

        private string tag = string.Empty;
        [ReportBindable]
        [Category("Data")]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.Tag",
             "Determines additional information for the control.")]
        [DefaultValue("")]
        [XSerializable]
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        #endregion
        #region Parent/Document/Page/Engine/StyleName/State/Visible

        /// <summary>
        /// Parent can be any ReportComponent. The Document, Page, StyleName and PageLocation
        /// lookups keep walking through ReportControl parents and end at a Document, a Page or
        /// null.
        /// </summary>
        private ReportComponent parent;

        [Browsable(false)]
        public ReportComponent Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        #region Document

        [Browsable(false)]
        public Document Document
        {
            get
            {
                // Recurses through ReportControl parents until one of them has a Document as its
                // parent; it returns null when the chain ends at anything else, including a null
                // parent.
                ReportControl parentControl = parent as ReportControl;
                if (parentControl != null)
                    return parentControl.Document;
                if (parent is Document)
                    return parent as Document;
                return null;
            }
        }

        #endregion

        #region Page

        [Browsable(false)]
        public Page Page
        {
            get
            {
                // Same upward walk as Document, except that it ends at the first Page; it returns
                // null when the chain ends without reaching one.
                if (parent == null)
                    return null;
                if (parent is Page)
                    return parent as Page;
                if (parent is ReportControl)
                    return (parent as ReportControl).Page;
                return null;
            }
        }

        #endregion

        #region Engine

        [Browsable(false)]
        public RenderEngine Engine
        {
            get
            {
                // Unlike Document, this never returns null. A control with no Document, or a
                // Document without an engine, throws EngineIsNotAvailable, so every member below
                // that touches Engine needs an attached document that has an engine.
                Document document = Document;
                RenderEngine engine =
                    document == null ? null : document.Engine;
                if (engine == null)
                    throw ReportingExceptionBuilder.EngineIsNotAvailable();
                return engine;
            }
        }

        #endregion
        #region StyleName

        [Category("Appearance")]
        [Editor(typeof(StyleEditor), typeof(UITypeEditor))]
        [ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.StyleName",
             "Determines the name of the style applied to the control.")]
        [XSerializable]
        [RefreshProperties(RefreshProperties.All)]
        public string StyleName
        {
            get
            {
                // An empty name of its own inherits the nearest ReportControl parent's StyleName,
                // which may itself be inherited. The test is against string.Empty, so a null name
                // is returned as null and is not inherited.
                if (styleName == string.Empty && Parent != null && Parent is ReportControl)
                    return ((ReportControl)Parent).StyleName;
                return styleName;
            }
            set
            {
                // OnStyleNameChanged runs only when the stored field changes, not when an
                // inherited value changes through a parent.
                if (styleName != value)
                {
                    styleName = value;
                    OnStyleNameChanged();
                }
            }
        }
        private string styleName = string.Empty;

        protected virtual void OnStyleNameChanged()
        {
        }
        protected virtual void OnSizeChanged()
        {
        }
        public bool ShouldSerializeStyleName()
        {
            // Tests the field rather than the property, so a name inherited from a parent does not
            // count as set and is not serialized for this control.
            return styleName != string.Empty;
        }
        public void ResetStyleName()
        {
            // Goes through the setter, so OnStyleNameChanged fires if a name was set; after that
            // the getter falls back to the parent's style.
            StyleName = string.Empty;
        }
        #endregion
        #region Visible

        private bool visible = true;

        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "ReportControl.Visible",
             "Determines whether the control should be rendered to the final document.")]
        [DefaultValue(true)]
        [Category("Render")]
        [ReportBindable]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        #endregion
        #endregion

        #region RenderHeight

        /// <summary>
        /// Height of the rendered copy. CalculateRenderHeight seeds it from Size.Height,
        /// GrowRenderHeight may enlarge it, and RenderLocation applies it to the production.
        /// </summary>
        private double renderHeight;

        [Browsable(false)]
        public double RenderHeight
        {
            get { return renderHeight; }
            set { renderHeight = value; }
        }

        #endregion
        #region Bindings

        [Browsable(false)]
        [XSerializable]
        [Category("Data")]
        public ReportDataBindingCollection DataBindings
        {
            get { return dataBindings; }
        }

        /// <summary>
        /// Created together with the control and exposed only through a getter, so the same
        /// collection instance is kept and bindings are added or removed in place.
        /// </summary>
        private ReportDataBindingCollection dataBindings = new ReportDataBindingCollection();

        #endregion

		#region script event
		#region GenerateScript
        private string generateScript = string.Empty;

        [LocalizableDescription("Reporting.Descriptions", "ReportControl.GenerateScript",
             "Determines the code for the script that will be invoked before rendering.")]
        [XSerializable]
        [DefaultValue("")]
        [Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
        [Category("Script")]
        public string GenerateScript
        {
            get { return generateScript; }
            set { generateScript = value; }
        }

        /// <summary>
        /// Single delegate holding every Generate subscriber; it changes only through the
        /// compare-and-swap loops below.
        /// </summary>
        private EventHandler generateHandler;

		public event EventHandler Generate
		{
			add 
			{
				EventHandler new_ = null;
				EventHandler current;
				do 
				{
					// Reads the current delegate, builds the combined one, and stores it only if
					// no other thread replaced the field in between; otherwise it retries, so
					// concurrent subscriptions are not lost.
					current = generateHandler;
                    new_ = (EventHandler)Delegate.Combine(current, value);
				} while (Interlocked.CompareExchange(ref generateHandler, new_, current) != current);
			}
			remove 
			{
				EventHandler new_ = null;
				EventHandler current;
				do 
				{
					current = generateHandler;
                    // Same retry loop as add. Delegate.Remove yields null once the last handler is
                    // gone, which makes OnGenerate skip the call.
                    new_ = (EventHandler)Delegate.Remove(current, value);
				} while (Interlocked.CompareExchange(ref generateHandler, new_, current) != current);
			}
		}

		protected virtual void OnGenerate(EventArgs e)
		{
			if (generateHandler != null)
            {
                try
                {
                    // An exception from a handler does not propagate as it is. It is wrapped with
                    // the event name and this control and passed to Engine.Handle, and if no
                    // engine is available the Engine getter throws from inside the catch.
                    generateHandler(this, e);
                }
                catch (Exception ex)
                {
                    Engine.Handle(ReportingExceptionBuilder.UserScriptFailed("Generate", this, ex));
                }
			}
		}
		protected void RaiseGenerate()
		{
			OnGenerate(EventArgs.Empty);
        }
        #endregion
        #region GetScripts method
        public override void GetScripts(ScriptInfoCollection scripts)
		{
			base.GetScripts(scripts);
            // An entry is produced when there is script text or at least one data binding, so a
            // control that has bindings but an empty GenerateScript still yields a Generate entry
            // with empty ScriptText.
            if ((generateScript != string.Empty) || (dataBindings.Count > 0))
			{
				// The entry describes the Generate event declared above: EventHandler as the
				// delegate type and EventArgs as the argument type.
				ScriptInfo s = new ScriptInfo();
				s.Control = this;
                s.EventArgType = typeof(EventArgs);
                s.EventDelegateType = typeof(EventHandler);
				s.EventName = "Generate";
				s.ScriptText = GenerateScript;
                s.Bindings = dataBindings;
				scripts.Add(s);
			}
		}

		#endregion
		#endregion
		#region event's raising
		public virtual void InitNew()
        {
        }

        public virtual bool FindText(string pattern, FindTextOptions options)
        {
            return false;
        }

        #endregion
        #region GetStyle/Document methods for engine style support
        protected Style GetStyle()
        {
            // Returns null when there is no Document or no style name, whether own or inherited;
            // otherwise the Document resolves the name, and the owning document it reports is
            // discarded.
            if ((Document == null) || (StyleName == null) || (StyleName == string.Empty))
                return null;
            Document owner;
            return Document.FindStyle(StyleName, out owner);
        }
		internal Document GetStyleOwner()
		{
			Document owner = null;
			if ((Document == null) || (StyleName == null) || (StyleName == string.Empty))
				return null;
			// Only the out parameter is used here: it names the Document that owns the style, and
			// the returned Style is ignored.
			Document.FindStyle(StyleName, out owner);
			return owner;
        }
        #endregion
        #region paint methods

        public void Paint(PaintArguments args)
        {
            // The state is saved before PrepareGraphics and OnPaint change settings, and restored
            // in finally. This keeps those settings, even from an OnPaint that throws, out of
            // whatever is painted next with the same Graphics.
            GraphicsState state = args.Graphics.Save();
            try
            {
                PrepareGraphics(args.Graphics);
                OnPaint(args);
                if (args.ShowBounds)
                    PaintBounds(args.Graphics);
            }
            finally
            {
                args.Graphics.Restore(state);
            }
        }

        private void PrepareGraphics(Graphics g)
        {
            // Quality settings are copied only when both the Document and its GraphicsSettings
            // exist; otherwise the Graphics keeps the settings it already had.
            if (Document != null && Document.GraphicsSettings != null)
            {
                g.CompositingQuality = Document.GraphicsSettings.CompositingQuality;
                g.InterpolationMode = Document.GraphicsSettings.InterpolationMode;
                g.SmoothingMode = Document.GraphicsSettings.SmoothingMode;
                g.TextRenderingHint = Document.GraphicsSettings.TextRenderingHint;
            }
        }

        private void PaintBounds(Graphics g)
        {
            // The rectangle starts at (0,0) with the control's size, so the marks are drawn in the
            // current coordinate space and not offset by Location.
            VectorRectangle boundsRect = new VectorRectangle(0, 0, Bounds.Width, Bounds.Height);
            Pen p = Pens.Gray;
            // Each corner gets two ticks pointing inward along its edges, each 20 units long or a
            // third of its side if that is shorter. Example: a width of 30 and a height of 90 give
            // horizontal ticks of 10 and vertical ticks of 20.
            Vector d1 = new Vector(0, Math.Min(20, boundsRect.Height / 3));
            Vector d2 = new Vector(Math.Min(20, boundsRect.Width / 3), 0);
            g.DrawLine(p, boundsRect.TopLeft, boundsRect.TopLeft + d2);
            g.DrawLine(p, boundsRect.TopLeft, boundsRect.TopLeft + d1);
            g.DrawLine(p, boundsRect.BottomLeft, boundsRect.BottomLeft + d2);
            g.DrawLine(p, boundsRect.BottomLeft, boundsRect.BottomLeft - d1);
            g.DrawLine(p, boundsRect.TopRight, boundsRect.TopRight - d2);
            g.DrawLine(p, boundsRect.TopRight, boundsRect.TopRight + d1);
            g.DrawLine(p, boundsRect.BottomRight, boundsRect.BottomRight - d2);
            g.DrawLine(p, boundsRect.BottomRight, boundsRect.BottomRight - d1);
        }

        protected virtual void OnPaint(PaintArguments args)
        {
        }

        protected virtual VectorRectangle ReCalculateBounds(VectorRectangle currentBounds)
        {
            return currentBounds;
        }

        #endregion
        #region control finding

        public virtual ReportControl ControlAt(PointF point)
        {
            // Tests the point against Bounds, which is in the parent's coordinates, and returns
            // this control or null.
            return Bounds.Contains(point) ? this : null;
        }

        public virtual ReportControl ControlByName(string controlName)
        {
            // Exact, case-sensitive comparison with Name; returns this control or null.
            return (Name == controlName) ? this : null;
        }

        #endregion
        #region populate

        protected virtual void PopulateProperties(ReportControl production)
        {
            // Copies the name, navigation and tooltip values onto the rendered control; Visible,
            // Location, Size and DataBindings are not copied here.
            production.Name = Name;
            production.Bookmark = Bookmark;
            production.Hyperlink = Hyperlink;
            production.ToolTip = ToolTip;
            // StyleName is set only when the style resolves to an owning Document; otherwise the
            // production's style name is left as it is.
            Document document = GetStyleOwner();
            if (document != null)
            {
                // A non-empty prefix from the engine qualifies the name, so the prefix "Sub" and
                // the style "Bold" give "Sub.Bold". StyleName here may be inherited from a parent,
                // and Engine throws if none is available.
                string stylePrefix = Engine.GetStylePrefix(document);
                if (stylePrefix != string.Empty)
                    production.StyleName = stylePrefix + "." + StyleName;
                else
                    production.StyleName = StyleName;
            }
            production.Tag = Tag;
        }

        protected virtual ReportControl CreateBlankControl()
        {
            return new ReportControl();
        }

        protected virtual void RenderLocation(ReportControl production)
        {
            // Shifts the template Location by the engine's Caret: Location (5,10) with Caret
            // (0,100) gives (5,110). The width stays the template width, while the height comes
            // from RenderHeight.
            production.Location = Location + Engine.Caret;
            production.Size = new Vector(Size.Width, RenderHeight);
        }

        #endregion
        #region find first object

        private object ConvertType(object value, Type destinationType)
        {
            if (value.GetType().IsSubclassOf(destinationType) || (value.GetType() == destinationType))
                return value;
            TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
            if (converter != null && converter.CanConvertTo(destinationType))
                return converter.ConvertTo(value, destinationType);
            IConvertible convertible = value as IConvertible;
            if (convertible != null)
            {
                object result = Convert.ChangeType(value, destinationType);
                if (result.GetType().IsSubclassOf(destinationType) || (result.GetType() == destinationType))
                    return result;
            }
            return null;
        }

        private object FindFirstObject(string objectName, RenderEngine engine)
        {
            if (objectName == "engine")
                return engine;
            // ищем у шаблонного контрола
            ReportComponent component = engine.TemplatePage.ControlByName(objectName);
            if (component != null && (component is IDataBand))
                return (component as IDataBand).DataItem;
            object result = engine.Objects[objectName];
            if (result != null)
                return result;
            return null;
        }
        #endregion

        public virtual void Render()
        {
        }

        public virtual void Prepare()
        {
            // The Generate event runs before the height is computed, so a handler that changes
            // Size is reflected in RenderHeight.
            RaiseGenerate();
            CalculateRenderHeight();
        }

        protected internal virtual void CalculateRenderHeight()
        {
            // The base uses the template height as the rendered height.
            renderHeight = Size.Height;
        }

        /// <summary>
        /// The base leaves RenderHeight unchanged; VisualControl overrides this to stretch to the
        /// parent's height.
        /// </summary>
        public virtual void GrowRenderHeight(double parentRenderHeight)
        {
        }

        /// <summary>
        /// Проверяет, можно ли сделать контрол
        /// дочерним для указанного контрола 
        /// </summary>
        public virtual bool IsValidParent(ReportControl c)
        {
            // The base accepts any control as a parent.
            return true;
        }

        public virtual IContainerControl FindParent(ReportControl c)
        {
            // The base reports no container parent.
            return null;
        }
        /// <summary>
        /// Перемещает контрол вперед по дочерним контролами его родителя
        /// </summary>
        public void MoveForward()
        {
            // Reordering happens only when the parent implements IContainerControl; otherwise the
            // call does nothing.
            if (this.Parent != null && this.Parent is IContainerControl)
            {
                IContainerControl ParentCont = ((IContainerControl)(this.Parent));
                int CurIndex = ParentCont.Controls.IndexOf(this);
                // A control that is already last stays put. Example: [A,B,C] with B gives [A,C,B],
                // because after the removal B is inserted one past its old index.
                if (CurIndex < ParentCont.Controls.Count - 1)
                {
                    ParentCont.Controls.Remove(this);
                    ParentCont.Controls.Insert(CurIndex + 1, this);
                }
            }
        }
        /// <summary>
        /// Перемещает контрол назад по дочерним контролами его родителя
        /// </summary>
        public void MoveBackward()
        {
            if (this.Parent != null && this.Parent is IContainerControl)
            {
                IContainerControl ParentCont = ((IContainerControl)(this.Parent));
                int CurIndex = ParentCont.Controls.IndexOf(this);
                // A control that is already first stays put. Example: [A,B,C] with B gives
                // [B,A,C].
                if (CurIndex > 0)
                {
                    ParentCont.Controls.Remove(this);
                    ParentCont.Controls.Insert(CurIndex - 1, this);
                }
            }
        }
        /// <summary>
        /// Перемещает контрол в конец (аналог SendToBack)
        /// </summary>
        public void PutToBack()
        {
            if (this.Parent != null && this.Parent is IContainerControl)
            {
                IContainerControl ParentCont = ((IContainerControl)(this.Parent));
                int CurIndex = ParentCont.Controls.IndexOf(this);
                // Moves the control to index 0 unless it is already there. Example: [A,B,C] with C
                // gives [C,A,B].
                if (CurIndex > 0)
                {
                    ParentCont.Controls.Remove(this);
                    ParentCont.Controls.Insert(0, this);
                }
            }
        }
        /// <summary>
        /// Перемещает контрол в начало (аналог BringToFront)
        /// </summary>
        public void BringToFront()
        {
            if (this.Parent != null && this.Parent is IContainerControl)
            {
                IContainerControl ParentCont = ((IContainerControl)(this.Parent));
                int CurIndex = ParentCont.Controls.IndexOf(this);
                // LastIndex is the count before removal. After Remove the list is one shorter, so
                // inserting at LastIndex - 1 appends at the end: with 4 items and the control at
                // 1, it goes back in at index 3 of the remaining 3.
                int LastIndex = ParentCont.Controls.Count;
                if (CurIndex < LastIndex - 1)
                {
                    ParentCont.Controls.Remove(this);
                    ParentCont.Controls.Insert(LastIndex - 1, this);
                }
            }

        }

        #region designer methods

        public virtual void RunPropertyDesigner(IReportDesignerService service)
        {
        }

        public virtual void RunPropertyBindingDesigner(IReportDesignerService service, string bindingName)
        {
            // An existing binding is looked up by name. If none exists, one is created only when a
            // public property of that name exists on the runtime type and carries
            // ReportBindableAttribute, including inherited attributes.
            ReportDataBinding rdb = DataBindings.FindBinding(bindingName);
            if (rdb == null)
            {
                PropertyInfo pi = GetType().GetProperty(bindingName);
                if (pi != null)
                {
                    object[] atts = pi.GetCustomAttributes(typeof(ReportBindableAttribute), true);
                    if (atts != null && atts.Length > 0)
                    {
                        rdb = new ReportDataBinding(bindingName, string.Empty);
                        // The new binding is added before the dialog opens, so it stays in
                        // DataBindings with an empty expression if the dialog is cancelled.
                        DataBindings.Add(rdb);
                    }
                }
            }
            if (rdb != null)
            {
                using (ScriptEditorForm form = new ScriptEditorForm(service))
                {
                    form.Title = Name + "." + rdb.PropertyName;
                    string oldExpr = rdb.Expression;
                    form.ScriptText = oldExpr;
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        string newExpr = form.ScriptText;
                        // Blank or whitespace-only text removes the binding instead of storing an
                        // empty expression.
                        if (newExpr.Trim().Length == 0)
                        {
                            if (dataBindings.Contains(rdb))
                                DataBindings.Remove(rdb);
                        }
                        else
                            rdb.Expression = newExpr;
                        // The service is told the old and new text both for edits and for
                        // removals, but only after OK.
                        if (service != null)
                            service.ObjectBindingChanged(this, bindingName, oldExpr, newExpr);
                    }
                }
            }
        }

        public virtual string GetDesignerToolTip()
        {
            // Returns the stored tooltip text as it is.
            return toolTip;
        }
        #endregion

        public ReportControl()
        {}

        /// <summary>
        /// The built-in control types are registered before any control is made (as Element does
        /// for the gauge elements), so the designer's toolbox, insert menus and ribbon contexts
        /// list them.
        /// </summary>
        static ReportControl()
        {
            // Static field initializers run before this body, so ControlTypes exists when Register
            // adds to it. Because the class has an explicit static constructor, first use of the
            // class, including reading ControlTypes, registers the built-in types first.
            Register();
        }

        #region  "Register Control"

        /// <summary>
        /// Shared registry of control types. The field is readonly, but the list itself stays
        /// mutable through RegisterControlType.
        /// </summary>
        public readonly static ArrayList ControlTypes = new ArrayList();

        /// <summary>
        ///  Adds a control type to ReportControl.ControlTypes.
        /// </summary>
        /// <param name="ControlType">The control type to add.</param>
        public static void RegisterControlType(Type ControlType)
        {
            // Appends without checking for duplicates, so registering the same type twice lists it
            // twice.
            ReportControl.ControlTypes.Add(ControlType);
        }

        /// <summary>
        /// Read and written only under the lock on ControlTypes in Register.
        /// </summary>
        private static bool isRegistered = false; //Check registration

        /// <summary>
        /// Registers the built-in control types once.
        /// </summary>
        public static void Register()
        {
            // Check registration
            lock (ReportControl.ControlTypes)
            {
                // The lock and the flag together make the built-in types be added once, even if
                // Register is also called explicitly or from several threads. Later calls return
                // without changes.
                if (!isRegistered)
                {
                    isRegistered = true;
                    RegisterControlType(typeof(TextBox));
                    RegisterControlType(typeof(AdvancedText));
                    RegisterControlType(typeof(Picture));
                    RegisterControlType(typeof(Shape));
                    RegisterControlType(typeof(ZipCode));
                    RegisterControlType(typeof(BarCode));
                    RegisterControlType(typeof(RichText));
                    RegisterControlType(typeof(WinFormsControl));
                    RegisterControlType(typeof(ChartControl));
                    RegisterControlType(typeof(Widget));
                    RegisterControlType(typeof(PageHeader));
                    RegisterControlType(typeof(DataBand));
                    RegisterControlType(typeof(BandContainer));
                    RegisterControlType(typeof(Header));
                    RegisterControlType(typeof(Detail));
                    RegisterControlType(typeof(GroupBand));
                    RegisterControlType(typeof(SideBySide));
                    RegisterControlType(typeof(SubReport));
                    RegisterControlType(typeof(Content));
                    RegisterControlType(typeof(Footer));
                    RegisterControlType(typeof(PageFooter));
                    RegisterControlType(typeof(PageOverlay));
                    RegisterControlType(typeof(CrossBand));
                    RegisterControlType(typeof(PivotTable));
                    RegisterControlType(typeof(GroupHeader));
                    RegisterControlType(typeof(GroupFooter));
                }
            }
        }
        #endregion
	}
}
