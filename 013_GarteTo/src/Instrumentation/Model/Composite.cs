/*
 * Keeps an ordered list of child elements and treats that order as z-order: OnPaint draws children
 * first to last and GetElementAt probes them last to first, so later children are drawn on top and
 * hit first. The constructor wires collection handlers that set or clear each child's Parent and
 * invalidate the composite. Calculate and GetByName walk the children, and Dispose(true) disposes
 * them. The reorder methods first turn a selection into sorted child indices with SortElements,
 * then move or swap items in Elements; the CanMove methods answer from the same sorted indices.
 */
namespace GarteTo.Instrumentation.Model
{
    using GarteTo.Framework;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Serialization;
    using GarteTo.Instrumentation;
    using GarteTo.Instrumentation.Model.Design;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Runtime.InteropServices;

    [ComVisible(true), Designer(typeof(CompositeDesigner), typeof(GarteTo.Framework.Model.Design.ElementDesigner))]
    public abstract class Composite : Element, ICompositeElement
    {
        /// <summary>
        /// Serialized children; their order is also the paint order and, reversed, the hit-test
        /// order.
        /// </summary>
        [XSerializable, Browsable(false)]
        public ElementCollection Elements
        {
            get
            {
                return this.elements;
            }
        }

        /// <summary>
        /// The explicit interface view returns the same collection instance as Elements.
        /// </summary>
        IElementList ICompositeElement.Elements
        {
            get
            {
                return this.elements;
            }
        }

        public Composite()
        {
            this.elements = new ElementCollection();
            // When the collection raises these events, the handlers set or clear the child's
            // Parent, the link that Instrument lookup, Invalidate and mouse bubbling climb.
            this.elements.ElementAdded += (ElementCollection.CollectionChanged)(new ElementCollection.CollectionChanged(this.ChildElementAdded));
            this.elements.ElementRemoved += (ElementCollection.CollectionChanged)(new ElementCollection.CollectionChanged(this.ChildElementRemoved));
        }

        protected override void Dispose(bool disposing)
        {
            // Children are disposed only on an explicit Dispose; on the finalizer path, where
            // disposing is false, they are left alone.
            if (disposing && this.elements != null)
            {
                foreach (Element element in this.elements)
                {
                    element.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected virtual void ChildElementAdded(Element element)
        {
            // Setting Parent runs the child's OnParentChanged only when the value differs; the
            // invalidate then repaints this composite's bounded box.
            element.Parent = this;
            this.Invalidate();
        }

        protected virtual void ChildElementRemoved(Element element)
        {
            element.Parent = null;
            this.Invalidate();
        }

        /// <summary>
        /// Maps each given element to its current index in Elements, so the SortedList orders the
        /// selection from back to front whatever order it was passed in. An element that is not a
        /// child throws through the exception builder, and the same element passed twice makes
        /// SortedList.Add throw ArgumentException for the duplicate key. Example: children A B C D
        /// with selection {D, B} give keys 1→B, 3→D.
        /// </summary>
        private SortedList SortElements(ElementCollection elements)
        {
            SortedList list = new SortedList();
            foreach (Element element in elements)
            {
                int index = this.Elements.IndexOf(element);
                if (index == -1)
                {
                    throw (InstrumentationExceptionBuilder.ArgumentContainUnknowElement("elements"));
                }
                list.Add(index, element);
            }
            return list;
        }

        /// <summary>
        /// True when some selected child has an unselected sibling behind it: either the lowest
        /// selected index is above 0, or two neighbouring selected indices leave a gap. With five
        /// children, {0,1,3} gives true at the 1→3 gap and {0,1} gives false. An empty selection
        /// gives false, and any ArgumentException from SortElements also gives false.
        /// </summary>
        public bool CanMoveBack(ElementCollection elements)
        {
            SortedList list;
            try
            {
                list = this.SortElements(elements);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if ((list.Count > 0) && (((int)list.GetKey(0)) > 0))
            {
                return true;
            }
            for (int i = 1; i < list.Count; i++)
            {
                if ((((int)list.GetKey(i - 1)) + 1) < ((int)list.GetKey(i)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of CanMoveBack: true when the highest selected index is below the last index or a
        /// gap lies between neighbouring selected indices. With five children, {3,4} gives false
        /// and {2,4} gives true.
        /// </summary>
        public bool CanMoveForward(ElementCollection elements)
        {
            SortedList list;
            try
            {
                list = this.SortElements(elements);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if ((list.Count > 0) && (((int)list.GetKey(list.Count - 1)) < (this.Elements.Count - 1)))
            {
                return true;
            }
            for (int i = list.Count - 2; i >= 0; i--)
            {
                if ((((int)list.GetKey(i + 1)) - 1) > ((int)list.GetKey(i)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the selection, keeping its relative order, to the start of Elements: the i-th
        /// lowest selected child is reinserted at position i. Example: A B C D E with {C,E} becomes
        /// C A B D E, then C E A B D.
        /// </summary>
        public void PutToBack(ElementCollection elements)
        {
            SortedList list = this.SortElements(elements);
            for (int i = 0; i < list.Count; i++)
            {
                Element item = (Element)list.GetByIndex(i);
                int index = this.Elements.IndexOf(item);
                if (index > 0)
                {
                    this.Elements.Remove(item);
                    this.Elements.Insert(i, item);
                }
            }
        }

        /// <summary>
        /// Works from the highest index down; after Remove the count is N-1, so the target
        /// N-1-(k-1)+i puts the i-th of k selected children at N-k+i. Example: A B C D E with
        /// {A,C}, N=5 and k=2: C goes to 4, giving A B D E C, then A goes to 3, giving B D E A C.
        /// </summary>
        public void BringToFront(ElementCollection elements)
        {
            SortedList list = this.SortElements(elements);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Element item = (Element)list.GetByIndex(i);
                int index = this.Elements.IndexOf(item);
                if (index < (this.Elements.Count - 1))
                {
                    this.Elements.Remove(item);
                    this.Elements.Insert((this.Elements.Count - (list.Count - 1)) + i, item);
                }
            }
        }

        /// <summary>
        /// Swaps each selected child with its immediate predecessor, lowest index first. Removing
        /// the predecessor shifts the item down one slot, and reinserting the predecessor at the
        /// old index puts it just after. Example: A B C D with {B,C} gives B A C D, then B C A D; a
        /// child already at index 0 stays put.
        /// </summary>
        public void MoveBackward(ElementCollection elements)
        {
            SortedList list = this.SortElements(elements);
            for (int i = 0; i < list.Count; i++)
            {
                Element item = (Element)list.GetByIndex(i);
                int index = this.Elements.IndexOf(item);
                if (index > 0)
                {
                    Element element2 = this.Elements[index - 1];
                    this.Elements.Remove(element2);
                    this.Elements.Insert(index, element2);
                }
            }
        }

        /// <summary>
        /// Swaps each selected child with its immediate successor, highest index first, so an item
        /// already moved is not swapped back. Removing the successor and reinserting it at the
        /// item's index puts it just before; a child already last stays put.
        /// </summary>
        public void MoveForward(ElementCollection elements)
        {
            SortedList list = this.SortElements(elements);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Element item = (Element)list.GetByIndex(i);
                int index = this.Elements.IndexOf(item);
                if (index < (this.Elements.Count - 1))
                {
                    Element element2 = this.Elements[index + 1];
                    this.Elements.Remove(element2);
                    this.Elements.Insert(index, element2);
                }
            }
        }

        /// <summary>
        /// An invisible composite hides its whole subtree from hit testing. Children are probed
        /// from last to first, the reverse of paint order, so the topmost hit wins; only when no
        /// child reports a hit does the composite's own GetHitTest get a chance.
        /// </summary>
        public override IElement GetElementAt(Vector point)
        {
            if (!this.Visible)
            {
                return null;
            }
            for (int i = this.Elements.Count - 1; i >= 0; i--)
            {
                IElement element = this.Elements[i].GetElementAt(point);
                if (element != null)
                {
                    return element;
                }
            }
            return base.GetElementAt(point);
        }

        /// <summary>
        /// Overrides the one-argument OnPaint, so the composite's own Fill and Stroke are never
        /// passed to the three-argument overload; each child's Paint applies that child's
        /// visibility and smoothing.
        /// </summary>
        public override void OnPaint(PaintArguments args)
        {
            foreach (Element element in this.Elements)
            {
                element.Paint(args);
            }
        }

        /// <summary>
        /// Evaluates this composite's own bindings first, so its bound properties are set before
        /// any child recalculates.
        /// </summary>
        protected override void Calculate()
        {
            base.Calculate();
            foreach (Element child in this.Elements)
            {
                child.Recalculate();
            }
        }

        /// <summary>
        /// Depth-first preorder search: this composite, then each child's subtree in list order;
        /// the first match wins, so a duplicated name resolves to the earliest one found.
        /// </summary>
        public override Element GetByName(string name)
        {
            if (base.Name == name)
            {
                return this;
            }
            foreach (Element element in this.Elements)
            {
                Element element2 = element.GetByName(name);
                if (element2 != null)
                {
                    return element2;
                }
            }
            return null;
        }

        private ElementCollection elements;
    }
}
