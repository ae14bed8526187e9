using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace SwissAddonFramework.UI.EventHandling
{
    /// <summary>
    /// Hands the client's item events (through Global.ItemEvent) to the handlers that framework
    /// forms, items and grid columns registered with their AddHandler_* methods. A handler runs only
    /// when the form is in one of the modes it was registered for. The handlers of a form are dropped
    /// when the form unloads.
    /// </summary>
    internal static class ItemEventDispatcher
    {
        private class Entry
        {
            public string FormUID;
            public string ItemUID;
            public string ColUID;
            public SAPbouiCOM.BoEventTypes EventType;
            public ModeComponent.FormModes Modes;
            public Delegate Before;
            public Delegate After;
        }

        private static readonly List<Entry> entries = new List<Entry>();
        private static bool hooked;

        internal static void Add(string formUID, string itemUID, string colUID, SAPbouiCOM.BoEventTypes eventType, ModeComponent.FormModes modes, Delegate before, Delegate after)
        {
            if (formUID == null)
                throw new InvalidOperationException("Add the component to a form before adding handlers to it.");
            lock (entries)
            {
                if (!hooked)
                {
                    Global.ItemEvent += OnItemEvent;
                    hooked = true;
                }
                entries.Add(new Entry { FormUID = formUID, ItemUID = itemUID, ColUID = colUID, EventType = eventType, Modes = modes, Before = before, After = after });
            }
        }

        private static void OnItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            bubbleEvent = true;
            SAPbouiCOM.ItemEvent e = pVal;
            List<Entry> matching;
            lock (entries)
            {
                matching = entries.Where(x => x.FormUID == formUID && x.EventType == e.EventType
                                              && (x.ItemUID == null || x.ItemUID == e.ItemUID)
                                              && (x.ColUID == null || x.ColUID == e.ColUID)
                                              && (x.Modes & ModeComponent.ToFormModes(e.FormMode)) != 0).ToList();
                if (e.EventType == SAPbouiCOM.BoEventTypes.et_FORM_UNLOAD && !e.BeforeAction)
                    entries.RemoveAll(x => x.FormUID == formUID);
            }
            foreach (Entry entry in matching)
            {
                Delegate handler = e.BeforeAction ? entry.Before : entry.After;
                if (handler == null)
                    continue;
                Form form = Form.GetFormFromUID(formUID);
                try
                {
                    if (handler is ItemPressedEventHandler)
                    {
                        ItemPressed arg = new ItemPressed(form, e);
                        ((ItemPressedEventHandler)handler)(arg);
                        bubbleEvent &= arg.ExecuteSAPAction;
                    }
                    else if (handler is FormCloseEventHandler)
                    {
                        FormClose arg = new FormClose(form, e);
                        ((FormCloseEventHandler)handler)(arg);
                        bubbleEvent &= arg.ExecuteSAPAction;
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("Error in the " + e.EventType + " handler of " + formUID + "/" + e.ItemUID + ": " + ex, Debug.DebugLevel.ERROR);
                }
            }
        }
    }
}
