using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace SwissAddonFramework.UI.EventHandling
{
    /// <summary>
    /// Hands the client's item, right-click and form data events (through Global's events) to the
    /// handlers that framework forms, items and columns registered with their AddHandler_* methods.
    /// A handler runs only when the form is in one of the modes it was registered for (Undefined: in any); the event
    /// object is the kind its delegate takes (Click, Validate, ...), and ExecuteSAPAction = false in a
    /// before handler stops the client's action. The handlers of a form are dropped when the form
    /// unloads; handlers added for a form type (Form.AddHandler_Load) stay.
    /// </summary>
    internal static class ItemEventDispatcher
    {
        private class Entry
        {
            public string FormUID;
            public string FormType;
            public string ItemUID;
            public string ColUID;
            public SAPbouiCOM.BoEventTypes EventType;
            public ModeComponent.FormModes Modes;
            public Delegate Before;
            public Delegate After;
            public Item Source;
        }

        private static readonly List<Entry> entries = new List<Entry>();
        private static bool hooked;

        internal static void Add(string formUID, string itemUID, string colUID, SAPbouiCOM.BoEventTypes eventType, ModeComponent.FormModes modes, Delegate before, Delegate after, Item source = null)
        {
            if (formUID == null)
                throw new InvalidOperationException("Add the component to a form before adding handlers to it.");
            Add(new Entry { FormUID = formUID, ItemUID = itemUID, ColUID = colUID, EventType = eventType, Modes = modes, Before = before, After = after, Source = source });
        }

        /// <summary>A handler for every form of a type, present and future.</summary>
        internal static void AddForFormType(string formType, SAPbouiCOM.BoEventTypes eventType, ModeComponent.FormModes modes, Delegate before, Delegate after)
        {
            Add(new Entry { FormType = formType, EventType = eventType, Modes = modes, Before = before, After = after });
        }

        private static void Add(Entry entry)
        {
            lock (entries)
            {
                if (!hooked)
                {
                    SwissAddonFramework.Global.ItemEvent += OnItemEvent;
                    SwissAddonFramework.Global.RightClickEvent += OnRightClick;
                    SwissAddonFramework.Global.FormDataEvent += OnFormData;
                    hooked = true;
                }
                entries.Add(entry);
            }
        }

        /// <summary>Removes the handler from the entries of a form (and item and column, when given).</summary>
        internal static void Remove(string formUID, string itemUID, string colUID, Delegate handler)
        {
            lock (entries)
            {
                foreach (Entry x in entries.Where(x => x.FormUID == formUID && (itemUID == null || x.ItemUID == itemUID) && (colUID == null || x.ColUID == colUID)))
                {
                    if (Equals(x.Before, handler)) x.Before = null;
                    if (Equals(x.After, handler)) x.After = null;
                }
                entries.RemoveAll(x => x.Before == null && x.After == null);
            }
        }

        internal static void RemoveForFormType(string formType, Delegate handler)
        {
            lock (entries)
                entries.RemoveAll(x => x.FormType == formType && (Equals(x.Before, handler) || Equals(x.After, handler)));
        }

        /// <summary>Removes every handler of a form, or of one item (and column) of it.</summary>
        internal static void RemoveAll(string formUID, string itemUID, string colUID)
        {
            lock (entries)
                entries.RemoveAll(x => x.FormUID == formUID && (itemUID == null || x.ItemUID == itemUID) && (colUID == null || x.ColUID == colUID));
        }

        private static void OnItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            if (!Dispatch(formUID, pVal))
                bubbleEvent = false;
        }

        private static void OnRightClick(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            Form form = Form.GetFormFromUID(eventInfo.FormUID);
            SAPbouiCOM.ItemEvent e = new SAPbouiCOM.ItemEvent();
            e.FormUID = eventInfo.FormUID;
            e.FormTypeEx = form != null ? form.Type : "";
            e.FormMode = form != null && form.SAPForm != null ? (int)form.SAPForm.Mode : 0;
            e.ItemUID = eventInfo.ItemUID;
            e.ColUID = eventInfo.ColUID;
            e.Row = eventInfo.Row;
            e.EventType = SAPbouiCOM.BoEventTypes.et_RIGHT_CLICK;
            e.BeforeAction = eventInfo.BeforeAction;
            e.ActionSuccess = eventInfo.ActionSuccess;
            e.InnerEvent = eventInfo.InnerEvent;
            if (!Dispatch(eventInfo.FormUID, e))
                bubbleEvent = false;
        }

        private static void OnFormData(ref SAPbouiCOM.BusinessObjectInfo info, ref bool bubbleEvent)
        {
            SAPbouiCOM.BusinessObjectInfo e = info;
            List<Entry> matching;
            lock (entries)
                matching = entries.Where(x => x.FormUID == e.FormUID && x.EventType == e.EventType).ToList();
            foreach (Entry entry in matching)
            {
                Delegate handler = e.BeforeAction ? entry.Before : entry.After;
                if (handler == null)
                    continue;
                FormData arg = new FormData(Form.GetFormFromUID(e.FormUID), e);
                if (Invoke(handler, arg, e.FormUID, "") && !arg.ExecuteSAPAction)
                    bubbleEvent = false;
            }
        }

        private static bool Dispatch(string formUID, SAPbouiCOM.ItemEvent e)
        {
            bool bubble = true;
            List<Entry> matching;
            lock (entries)
            {
                matching = entries.Where(x => (x.FormUID == formUID || (x.FormUID == null && x.FormType == e.FormTypeEx)) && x.EventType == e.EventType
                                              && (x.ItemUID == null || x.ItemUID == e.ItemUID)
                                              && (x.ColUID == null || x.ColUID == e.ColUID)
                                              && (x.Modes == ModeComponent.FormModes.Undefined || (x.Modes & ModeComponent.ToFormModes(e.FormMode)) != 0)).ToList();
                if (e.EventType == SAPbouiCOM.BoEventTypes.et_FORM_UNLOAD && !e.BeforeAction)
                    entries.RemoveAll(x => x.FormUID == formUID);
            }
            foreach (Entry entry in matching)
            {
                Delegate handler = e.BeforeAction ? entry.Before : entry.After;
                if (handler == null)
                    continue;
                // The handler's delegate names the kind of event object it takes (Click, Validate, ...).
                Type kind = handler.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
                ItemEvent arg = (ItemEvent)Activator.CreateInstance(kind, Form.GetFormFromUID(formUID), e);
                arg.EventSource = entry.Source;
                if (Invoke(handler, arg, formUID, e.ItemUID) && !arg.ExecuteSAPAction)
                    bubble = false;
            }
            return bubble;
        }

        private static bool Invoke(Delegate handler, object arg, string formUID, string itemUID)
        {
            try
            {
                handler.DynamicInvoke(arg);
                return true;
            }
            catch (TargetInvocationException ex)
            {
                Debug.WriteMessage("Error in the " + handler.Method.Name + " handler of " + formUID + "/" + itemUID + ": " + ex.InnerException, Debug.DebugLevel.ERROR);
                return false;
            }
        }
    }
}
