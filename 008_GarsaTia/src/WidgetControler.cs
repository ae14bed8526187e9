/*
 * Connects the search widget to the cockpit. RegisterWidget subscribes two handlers. One creates
 * the search form when a widget of the matching type is added. The other reacts to clicks on the
 * About and Settings items of COR_EntrSearch forms. Both handlers catch and log their exceptions,
 * so none propagate back to the caller.
 */
using System;
using SAPbouiCOM;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Language;

namespace GarsaTia
{
    class WidgetControler
    {
        /// <summary>
        /// Hooks the cockpit's widget event (a search widget added to the cockpit) and the item
        /// event of its About / Settings buttons.
        /// </summary>
        internal static void RegisterWidget()
        {
            B1Connector.GetB1Connector().Application.WidgetEvent += new _IApplicationEvents_WidgetEventEventHandler(Application_WidgetEvent);
            SwissAddonFramework.Global.ItemEvent += new SwissAddonFramework.Global.ItemEventHandler(Application_ItemEvent);
        }

        /// <summary>
        /// Acts only on the after-click event (BeforeAction false) and never changes BubbleEvent.
        /// </summary>
        static void Application_ItemEvent(string FormUID, ref ItemEvent pVal, ref bool BubbleEvent)
        {
            try
            {
                if (pVal.FormTypeEx == "COR_EntrSearch" && pVal.EventType == BoEventTypes.et_CLICK && pVal.BeforeAction == false)
                {
                    if (pVal.ItemUID == "PWC_SYS_ABOUT_ITM")
                    {
                        // About button clicked
                        View.AboutForm.GetAboutForm();
                    }
                    else if (pVal.ItemUID == "PWC_SYS_SETTINGS_ITM")
                    {
                        // Settings button clicked
                        MessageBox.Show("No settings exist for this widget.", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);

            }
        }

        /// <summary>
        /// BubbleEvent is an out parameter, so it is set before the try block to be assigned on
        /// every path. For an added widget of type RENROLOR_Search_Search, the handler loads a new
        /// MyDotNetForm into SAP. It then looks up the resulting SAP form by its UniqueID and
        /// assigns it to pWidgetData.Form.
        /// </summary>
        static void Application_WidgetEvent(ref WidgetData pWidgetData, out bool BubbleEvent)
        {
            BubbleEvent = true;
            
            try
            {
                if (pWidgetData.EventType == BoWidgetEventTypes.wet_ADD_WIDGET)
                {
                    if (pWidgetData.WidgetType == "RENROLOR_Search_Search")
                    {
                        // Forms
                        MyDotNetForm searchWidget = new MyDotNetForm(false);
                        searchWidget.LoadToSap();

                        pWidgetData.Form = B1Connector.GetB1Connector().Application.Forms.Item(searchWidget.SAPForm.UniqueID);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("enterprise search Application_WidgetEvent: " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }
    }
}
