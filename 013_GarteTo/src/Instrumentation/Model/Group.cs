using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Represents the composite element that defines a logical group of elements that can behave as a whole in the 
    /// <see cref="IView"/> implementation.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When the <b>Group</b> behaves as a single element within a component you cannot select or work on any of the group's children 
    /// independently. This includes any transformations. 
    /// </para>
    /// <para>
    /// If you want to define a new collection of elements, you can never use a <b>Group</b> twice in another <b>Group</b>, but you can 
    /// copy it and use the copy in a new group. You cannot modify the style, fill, stroke and smooth properties for <b>Group</b> class.
    /// They are a fake.
    /// </para>
    /// </remarks>
    [ToolboxImage(typeof(Group))]
    [ComVisible(true)]
    public class Group : Composite
    {
        /// <summary>
        /// Fake <see cref="IElement.Style"/> property of the group.
        /// </summary>
        [Browsable(false)]
        public new string Style
        {
            // These members use new, so they hide the inherited ones only through a Group
            // reference. Access through the base type or an interface still reaches the inherited
            // implementation.
            get { return null; }
            // The getters return fixed values and the setters discard input, so the property grid
            // or a serializer can assign them without changing the group.
            set { }
        }

        /// <summary>
        /// Fake <see cref="ISmoothable.Smooth"/> property of the group.
        /// </summary>
        [Browsable(false)]
        public new bool Smooth
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Fake <see cref="IEffectable.Fill"/> property of the group.
        /// </summary>
        [Browsable(false)]
        public new Fill Fill
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Fake <see cref="IEffectable.Stroke"/> property of the group.
        /// </summary>
        [Browsable(false)]
        public new Stroke Stroke
        {
            get { return null; }
            set { }
        }
    }
}
