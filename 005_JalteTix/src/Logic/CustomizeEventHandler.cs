/*
 * Receives the framework's item, form-data, menu, right-click, form-loaded and report events and
 * hands each one to the matching sub-handlers, with the optimizer handler getting every kind. A
 * single instance is created lazily by GetCustomizeEventHandler, and its constructor does all the
 * event subscribing, so the first call to that getter is what wires everything up. After
 * dispatching, each handler adds an entry to the event logger's list when logging is switched on,
 * skipping events from certain form type, form UID or menu prefixes. Forms registered with
 * FormLoadCompletedEventDelay are not passed on at form load; they reach the optimizer when that
 * helper raises its completion event instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

using JalteTix.Logic.FunctionButton;
using JalteTix.Logic.Optimizer;
using JalteTix.Logic.ItemPlacement;
using JalteTix.Logic.NewItem;
using JalteTix.Logic.NewMenu;
using JalteTix.Logic.GridHandler;

using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using ComboBox = SwissAddonFramework.UI.Components.ComboBox;
using Form = SwissAddonFramework.UI.Components.Form;
using JalteTix.Logic.EasyFunction;
using RenvaTia.EventHandling;
using System.Linq.Expressions;

namespace JalteTix.Logic
{
    class CustomizeEventHandler
    {
        /// <summary>
        /// The shared instance, assigned only by GetCustomizeEventHandler.
        /// </summary>
        static CustomizeEventHandler eventHandler;

        FunctionButtonHandler2 fbh;
        OptimizerEventHandler feh;
        PlacementHandler2 ph;
        NewItemHandler2 nih;
        NewMenuHandler nmh;

        #region Constructor
        /// <summary>
        /// Private, so the subscriptions below are made only when the static getter creates the
        /// instance; each construction would subscribe again and deliver every event twice.
        /// </summary>
        private CustomizeEventHandler()
        {
            fbh = FunctionButtonHandler2.GetHandler();
            feh = OptimizerEventHandler.GetOptimizerEventHandler();
            ph = PlacementHandler2.GetHandler();
            nih = NewItemHandler2.GetNewItemHandler();
            nmh = NewMenuHandler.GetHandler();

            SwissAddonFramework.Global.ItemEvent += new SwissAddonFramework.Global.ItemEventHandler(Global_ItemEvent);
            SwissAddonFramework.Global.FormDataEvent += new SwissAddonFramework.Global.FormDataEventHandler(Global_FormDataEvent);
            SwissAddonFramework.Global.MenuEvent += new SwissAddonFramework.Global.MenuEventHandler(Global_MenuEvent);
            SwissAddonFramework.Global.RightClickEvent += new SwissAddonFramework.Global.RightClickHandler(Global_RightClickEvent);


            SwissAddonFramework.Global.FormLoadedEvent += new SwissAddonFramework.Global.FormLoadedEventHandler(Global_FormLoadedEvent);


            // Form-load completion arrives through this delay helper, which pairs with the
            // registration check in Global_FormLoadedEvent.
            FormLoadCompletedEventDelay.Instance.FormLoadCompleted += FormLoadCompletedEventDelay_FormLoadCompleted;

            LayoutHelper.ReportEvent.Definitions.ReportEventHandler.ReportEvent += ReportEventHandler_ReportEvent;

        }

        /// <summary>
        /// Raises the optimizer's print event first, then logs one entry with a negative code: -4
        /// for a layout definition, -5 for a print definition, -6 for queue data. The checks run in
        /// that priority order, so a report that has both a LayoutDef and a PrintDef is logged as
        /// -4.
        /// </summary>
        private void ReportEventHandler_ReportEvent(LayoutHelper.ReportEvent.ReportEvent r)
        {
            FEH.RaisePrintEvent(r);

            if (JalteTix.View.EventLogger.IsEventLoggerOn())
            {
                string oft = "";
                int codeint = 0;
                string type = "";
                if (r != null)
                {
                    if (r.LayoutDef != null)
                    {
                        codeint = -4;
                        type = "Designer LayoutDef";
                        oft = r.LayoutDef.Code;
                    }
                    else if (r.LayoutDef == null && r.PrintDef != null)
                    {
                        codeint = -5;
                        type = "Designer PrintDef";
                        oft = r.PrintDef.Id;
                    }
                    else if (r.LayoutDef == null && r.PrintDef == null && r.GeneralData  != null)
                    {
                        codeint = -6;
                        type = "Designer Queue";
                        oft = r.GeneralData.OriginatingFormType;
                    }
                }

                // When r is null or none of the three parts is set, oft stays empty and nothing is
                // logged, so r is never dereferenced here when it is null.
                if (!string.IsNullOrEmpty(oft))
                {
                    View.EventLogger.GetEntryList().Add(new JalteTix.View.EventLogger.EventEntry(type, oft, "", "", r.IsBefore, r.Mode.ToString(), false, codeint));
                }
            }
        }

        #endregion Constructor

        /// <summary>
        /// Exposes the optimizer handler; the report handler raises its print event through this
        /// property.
        /// </summary>
        public OptimizerEventHandler FEH
        {
            get { return feh; }
        }

        #region Public Method

        /// <summary>
        /// Passes the start-up notification straight to the optimizer handler.
        /// </summary>
        internal void RaiseStartUpEvent()
        {
            feh.RaiseStartUpEvent();
        }
        #endregion Public Method

        #region Global events

        /// <summary>
        /// The optimizer handler sees the event before logging, and it may change bubbleEvent
        /// through the ref parameter.
        /// </summary>
        void Global_FormDataEvent(ref SAPbouiCOM.BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent)
        {
            feh.Application_FormDataEvent(ref businessObjectInfo, ref bubbleEvent);

            if (JalteTix.View.EventLogger.IsEventLoggerOn() && !businessObjectInfo.FormTypeEx.ToString().StartsWith("RENROLOR_CUSTOM_EL"))
            {
                View.EventLogger.GetEntryList().Add(new JalteTix.View.EventLogger.EventEntry(businessObjectInfo.EventType.ToString(), businessObjectInfo.FormTypeEx.ToString(), "", "", businessObjectInfo.BeforeAction, "", false, (int)businessObjectInfo.EventType));
                // Adds and updates are logged twice: once under their own event type and once as a
                // synthetic modify entry with code -7.
                if (businessObjectInfo.EventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD || businessObjectInfo.EventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_UPDATE)
                {
                    View.EventLogger.GetEntryList().Add(new JalteTix.View.EventLogger.EventEntry("et_FORM_DATA_MODIFY", businessObjectInfo.FormTypeEx.ToString(), "", "", businessObjectInfo.BeforeAction, "", false, (int)(-7)));
                }
            }
        }
        /// <summary>
        /// Dispatch order is form tracker, placement, new item, then optimizer. bubbleEvent is
        /// passed by ref, so an earlier handler can set it to false, but the later handlers still
        /// run.
        /// </summary>
        void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            FormTracker.GetInstance().RegisterForm(formUID, pVal);
            ph.Global_ItemEvent(formUID, ref pVal, ref bubbleEvent);
            nih.Global_ItemEvent(formUID, ref pVal, ref bubbleEvent);
            feh.Global_ItemEvent(formUID, ref pVal, ref bubbleEvent); 
            
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_CLICK)
            {
                // Only after-action clicks on items whose UID starts with NI_ are handled, and
                // such items are looked up as combo boxes.
                if (pVal.ItemUID.StartsWith("NI_") && !pVal.BeforeAction)
                {
                    ComboBox cb = ComboBox.GetFromUID(Form.GetFormFromUID(pVal.FormUID), pVal.ItemUID);
                    // The define-new dialog opens when the selected entry's description equals the
                    // translated "Define new" text or is null.
                    if (cb.Selected.Description == LanguageManager.TranslateKey("EVVILIX", "Define new") || cb.Selected.Description == null)
                    {
                        NewItemHandler2.HandleComboBoxDefineNewClicked(cb);
                    }
                }
                }

            // Events from the two named form types are left out of the log.
            if (JalteTix.View.EventLogger.IsEventLoggerOn() && pVal.FormTypeEx != "RENROLOR_CUSTOM_EL" && pVal.FormTypeEx != "COR_CUSTOM_FO" )
            {
                View.EventLogger.GetEntryList().Add(new JalteTix.View.EventLogger.EventEntry(pVal.EventType.ToString(), pVal.FormTypeEx.ToString(), pVal.ItemUID, pVal.ColUID, pVal.BeforeAction, pVal.FormMode.ToString(), pVal.InnerEvent,(int) pVal.EventType));
            }


           }
        /// <summary>
        /// The optimizer handler runs first, then the new-menu handler. Log entries use the fixed
        /// code 32 and skip menu UIDs with the excluded prefix.
        /// </summary>
        void Global_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, ref bool bubbleEvent)
        {
            feh.Global_MenuEvent(ref pVal, ref bubbleEvent);
            nmh.Global_MenuEvent(ref pVal, ref bubbleEvent);

            if (JalteTix.View.EventLogger.IsEventLoggerOn() && !pVal.MenuUID.ToString().StartsWith("RENROLOR_CUS_EL"))
            {
                View.EventLogger.GetEntryList().Add(new JalteTix.View.EventLogger.EventEntry("MenuEvent", pVal.MenuUID.ToString(), "", "", pVal.BeforeAction, "", pVal.InnerEvent,32));
            }

        }
        /// <summary>
        /// The grid right-click handler always runs. The wizard handler runs only when the current
        /// user has full customize-forms permission and that user's settings, looked up by user
        /// signature, have the wizard enabled.
        /// </summary>
        void Global_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            feh.Global_RightClickEvent(eventInfo.FormUID, ref eventInfo, ref bubbleEvent);
            string sapuser = B1Connector.GetB1Connector().Company.UserSignature.ToString();
            if (UserPermission.CurrentUserHasFullCustomizeFormsPermission && JalteTix.Data.UserSettingsDTO.GetUserSettings(sapuser).EnableWizard)
            {
                RightClickHandler.GetManager().HandleSAPRightClick(eventInfo);
            }
            GridHandler.RightClickHandler.Instance.HandleRightClick(eventInfo);

            if (JalteTix.View.EventLogger.IsEventLoggerOn() && !eventInfo.FormUID.ToString().StartsWith("RENROLOR_CUS_EL"))
            {
                // The context-menu info carries only the form UID, so the form is looked up to log
                // its type.
                View.EventLogger.GetEntryList().Add(new JalteTix.View.EventLogger.EventEntry(eventInfo.EventType.ToString(), Form.GetFormFromUID(eventInfo.FormUID).Type.ToString(), eventInfo.ItemUID, eventInfo.ColUID, eventInfo.BeforeAction, "", false,(int) eventInfo.EventType));
            }

        }
        /// <summary>
        /// Forms registered with the delay helper are skipped here so the optimizer receives their
        /// load only once, from FormLoadCompletedEventDelay_FormLoadCompleted.
        /// </summary>
        void Global_FormLoadedEvent(string formUID, string formTypeEX, object pVal, ref bool bubbleEvent)
        {
            if (!FormLoadCompletedEventDelay.Instance.IsFormRegistered(formUID))
            {
                feh.Global_FormLoadedEvent(formUID, formTypeEX, pVal, ref bubbleEvent);
            }
        }
        /// <summary>
        /// Called when the delay helper reports that a registered form has finished loading, and
        /// forwards that form-loaded event to the optimizer handler.
        /// </summary>
        void FormLoadCompletedEventDelay_FormLoadCompleted(string formUID, string formTypeEX, object pVal, ref bool bubbleEvent)
        {
            feh.Global_FormLoadedEvent(formUID, formTypeEX, pVal, ref bubbleEvent);
        }
        #endregion Global events

        /// <summary>
        /// Creates the instance on the first call, which also subscribes all the handlers, and
        /// returns that same instance on every later call.
        /// </summary>
        public static CustomizeEventHandler GetCustomizeEventHandler()
        {
            if (eventHandler == null)
            {
                eventHandler = new CustomizeEventHandler();
            }

            return eventHandler;
        }
    }
}
