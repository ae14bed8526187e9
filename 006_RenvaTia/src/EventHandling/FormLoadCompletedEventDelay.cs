/*
 * Delays a form-load notification until the caller asks for it. A form UID is registered first,
 * the FORM_LOAD item event that later arrives for it is captured, and RaiseFormLoadCompletedEvent
 * then passes that event to FormLoadCompleted subscribers and clears the entry. The single
 * instance subscribes to Global.ItemEvent in its constructor, so events are captured only after
 * Instance is first read.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SwissAddonFramework;

namespace RenvaTia.EventHandling
{
    public class FormLoadCompletedEventDelay
    {
        public event FormLoadCompletedHandler FormLoadCompleted;
        public delegate void FormLoadCompletedHandler(String formUID, String formTypeEX, Object pVal, ref bool bubbleEvent);

        /// <summary>
        /// Created lazily on first access, without locking.
        /// </summary>
        private static FormLoadCompletedEventDelay instance;
        public static FormLoadCompletedEventDelay Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FormLoadCompletedEventDelay();
                }
                return instance;
            }
        }

        /// <summary>
        /// A null value means the form is registered but its load event has not been seen yet.
        /// </summary>
        private Dictionary<string, ItemEvent> formLoadEvents = new Dictionary<string, ItemEvent>();

        private FormLoadCompletedEventDelay()
        {
           Global.ItemEvent += new Global.ItemEventHandler(Global_ItemEvent);
        }

        public void RaiseFormLoadCompletedEvent(string formUID)
        {
            // If this runs before the load event arrives, handlers receive null for both the event
            // and the form type.
            if (FormLoadCompleted != null && formLoadEvents.ContainsKey(formUID))
            {
                bool bubbleEvent = true;
                ItemEvent itemEvent = formLoadEvents[formUID];
                FormLoadCompleted.Invoke(formUID, itemEvent != null ? itemEvent.FormTypeEx : null, itemEvent, ref bubbleEvent);
            }
            // The entry is removed even when nobody is subscribed, so each registration raises the
            // event at most once.
            if (formLoadEvents.ContainsKey(formUID))
            {
                formLoadEvents.Remove(formUID);
            }
        }

        public bool IsFormRegistered(string formUID)
        {
            bool registered = formLoadEvents.ContainsKey(formUID);
            return registered;
        }

        public void RegisterLoadingForm(string formUID)
        {
            // Registering the same form again discards any event already captured for it.
            formLoadEvents[formUID] = null;
        }

        private void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            // Events for unregistered forms are ignored, and a later FORM_LOAD for the same form
            // overwrites the earlier one.
            if (formLoadEvents.ContainsKey(formUID) && pVal.EventType == BoEventTypes.et_FORM_LOAD)
            {
                formLoadEvents[formUID] = pVal;
            }
        }
    }
}
