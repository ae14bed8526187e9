/*
 * Tracks toggle, press and hover state for a clickable composite element and exposes each state by
 * name. ButtonBase keeps the three flags read-only from outside. Subclasses change them through
 * the Set methods, which call Recalculate only when a flag actually changes. PushButton drives
 * those methods from mouse events: mouse-down marks it pressed, mouse-up flips On and clears
 * pressed, and mouse enter and leave set and clear hot.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
    [ComVisible(true)]
    public abstract class ButtonBase : Composite
    {
        private bool on;

        [Browsable(false)]
        public bool On { get { return on; } }

        /// <summary>
        /// Setting the current value is a no-op, which avoids a needless Recalculate.
        /// </summary>
        protected void SetOn(bool value)
        {
            if (value != on)
            {
                on = value;
                Recalculate();
            }
        }

        private bool pressed;

        [Browsable(false)]
        public bool Pressed { get { return pressed; } }
        protected void SetPressed(bool value)
        {
            if (value != pressed)
            {
                pressed = value;
                Recalculate();
            }
        }

        private bool hot;

        [Browsable(false)]
        public bool Hot { get { return hot; } }
        protected void SetHot(bool value)
        {
            if (hot != value)
            {
                hot = value;
                Recalculate();
            }
        }

        public override object GetObject(string name)
        {
            // Matching is case-insensitive, so "ON" and "On" both return the flag. Other names
            // fall through to the base lookup.
            switch (name.ToLower())
            {
                case "on": return On;
                case "pressed": return Pressed;
                case "hot": return Hot;
            }
            return base.GetObject(name);
        }
    }

    [ToolboxImage(typeof(PushButton))]
    [ComVisible(true)]
    public class PushButton : ButtonBase
    {
        protected override void OnMouseUp(MouseArguments args)
        {
            // Each mouse-up flips the state: off becomes on and on becomes off.
            if (On)
                SetOn(false);
            else
                SetOn(true);
            // Pressed is cleared after the toggle, so one mouse-up can trigger two Recalculate
            // calls.
            SetPressed(false);

            // The state is updated before the base handling runs.
            base.OnMouseUp(args);
        }

        protected override void OnMouseDown(MouseArguments args)
        {
            SetPressed(true);
            base.OnMouseDown(args);
        }

        protected override void OnMouseEnter(MouseArguments args)
        {
            SetHot(true);
            base.OnMouseEnter(args);
        }

        protected override void OnMouseLeave(MouseArguments args)
        {
            SetHot(false);
            base.OnMouseLeave(args);
        }
    }
}
