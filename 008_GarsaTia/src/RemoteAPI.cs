using SwissAddonFramework.Messaging;
using System;
using System.Collections.Generic;

namespace GarsaTia
{
    /// <summary>
    /// Represents a static class that exposes events and methods to integrate GarsaTia into other Add-Ons.
    /// </summary>
    public class RemoteAPI
    {
        /// <summary>
        /// This is internal, so only this add-on can subscribe. Other add-ons reach it through
        /// StartSearch.
        /// </summary>
        internal delegate void StartSearchHandler(string txt);

        public delegate void CallPhoneHandler(String phone);

        public delegate void CreateMenuHandler(IMenu menuInfo);
        public delegate void ExecuteMenuHandler(string menuXML);

        public delegate void CustomizeTooltipHandler(IToolTip toolTipInfo);

        public interface IMenu
        {
             IMenu AddMenu(string menuDescription); //Adds a submenu
             void mi_Click(object sender, System.Windows.RoutedEventArgs e); //Menu got clicked: execute event handler
             string GetMenuDescription(); //Get menu description text
             CATEGORY GetCategory(); //Get Menucategory
             string GetAsXML(); //Menu context as XML
             event ExecuteMenuHandler ExecuteMenu;
        }

        public interface IToolTip
        {
            CATEGORY GetCategory(); //Get Tooltipcategory
            string GetAsXML(); //Tooltip context as XML
            void SetProperty(int propertyIndex, string label, string description); //Sets or updates a property
            string GetLabel(int propertyIndex); //Id of the property
            string GetDescription(int propertyIndex); //Description of the property        
        }

        internal static event StartSearchHandler StartSearchCalled;

        /// <summary>
        /// Fires a search with the given parameter
        /// </summary>
        /// <param name="txt">Text to search for</param>
        public static void StartSearch(string txt)
        {
            // Does nothing when no handler is registered. Exceptions from a handler are not caught
            // here and reach the caller.
            if (StartSearchCalled != null)
            {
                StartSearchCalled(txt);
            }
        }

        /// <summary>
        /// When enabled clicking a phone number in search results will raise the CallPhone event.
        /// </summary>
        public static Boolean CallPhoneMenuActivated
        {
            get;
            set;
        }

        /// <summary>
        /// Event is fired when the user clicks a phone number and CallPhoneMenuActivated is set to True. 
        /// Use the event handler to implement custom phone calling.
        /// </summary>
        public static event CallPhoneHandler CallPhone;

        /// <summary>
        /// Exceptions from external handlers are logged and shown in the status bar instead of
        /// reaching the caller. CallPhoneMenuActivated is not checked here.
        /// </summary>
        internal static void RaiseCallPhone(string phone)
        {
            try
            {
                if (CallPhone != null)
                {
                    CallPhone(phone);
                }
            }
            catch (Exception e)
            {
                Debug.WriteMessage("An error occurred @ RaiseCallPhone(string phone) calling phone nr." + phone, Debug.DebugLevel.ERROR);
                Debug.WriteMessage(e.Message);
                StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "An external add-on raised an exception calling phone nr. ") + phone);
            }

        }

        /// <summary>
        /// Event is fired before context menu is shown so that events can register their own context menu entries (only via AddMenu method of IMenu object).
        /// </summary>
        public static event CreateMenuHandler CreateMenu;

        /// <summary>
        /// Each call gives handlers a fresh root Menu wrapped around tmpList. Only menus created
        /// through AddMenu end up in the returned list, and the root itself is never added. If a
        /// handler throws, later handlers are skipped and an empty list is returned, so entries
        /// already added are dropped.
        /// </summary>
        internal static List<IMenu> RegisterCreateMenu(string objXML, CATEGORY oCATEGORY)
        {
            try
            {
                List<IMenu> tmpList = new List<IMenu>();
                if (CreateMenu != null)
                {
                    CreateMenu(new Menu(tmpList, objXML, oCATEGORY));
                }
                return tmpList;
            }
            catch (Exception e)
            {
                StatusBar.WriteError(e.Message, StatusBar.MessageTime.DOUBLE);
            }
            return new List<IMenu>();
        }

        internal class Menu : IMenu
        {
            private string menuDescription;
            private List<IMenu> menuList;
            private CATEGORY menuCATEGORY;
            private string menuXML;

            public IMenu AddMenu(string menuDescription)
            {
                // The child shares the parent's list, XML and category. Nested AddMenu calls
                // therefore add to one flat list, not a tree, and every entry carries the same
                // context XML.
                Menu m = new Menu(menuList, menuXML, menuCATEGORY);
                m.menuDescription = menuDescription;
                menuList.Add(m);
                return m;
            }

            public Menu(List<IMenu> tmpList, string objXML, CATEGORY oCATEGORY)
            {
                menuList = tmpList;
                menuCATEGORY = oCATEGORY;
                menuXML = objXML;
            }

            public string GetMenuDescription()
            {
                return menuDescription;
            }

            /// <summary>
            /// Handlers receive the context XML, not the menu description.
            /// </summary>
            public void mi_Click(object sender, System.Windows.RoutedEventArgs e)
            {
                if (ExecuteMenu != null)
                {
                    ExecuteMenu(menuXML);
                }
            }

            public event ExecuteMenuHandler ExecuteMenu;

            public CATEGORY GetCategory()
            {
                return menuCATEGORY;
            }

            public string GetAsXML()
            {
                return menuXML;
            }
        }

        /// <summary>
        /// Event is fired before a tooltip is shown so that events can register their own information so that it is shown as tooltip information
        /// </summary>
        public static event CustomizeTooltipHandler CustomizeToolTip;

        /// <summary>
        /// True while at least one external handler is subscribed to CustomizeToolTip.
        /// </summary>
        internal static bool EventRegistered
        {
            get
            {
                if (CustomizeToolTip != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns the same instance that was passed in, holding whatever handlers set. If a
        /// handler throws, properties set before the failure stay and the remaining handlers are
        /// skipped.
        /// </summary>
        internal static IToolTip RegisterToolTip(ToolTip oToolTip)
        {
            try
            {
                if (CustomizeToolTip != null)
                {
                    CustomizeToolTip(oToolTip);
                }
            }
            catch (Exception e)
            {
                StatusBar.WriteError(e.Message, StatusBar.MessageTime.DOUBLE);
            }
            return oToolTip;
        }


        internal class ToolTip : IToolTip
        {
            internal struct HeaderField
            {
                public string Label;
                public string Description;
            }
            private Dictionary<int, HeaderField> propertyDictionary;            
            private string menuXML;
            private CATEGORY objCATEGORY;

            /// <summary>
            /// The dictionary is kept by reference, so SetProperty writes into the caller's
            /// dictionary.
            /// </summary>
            internal ToolTip(string _menuXML, CATEGORY _objCategory, Dictionary<int, HeaderField> _propertyDictionary)
            {
                propertyDictionary = _propertyDictionary;
                menuXML = _menuXML;
                objCATEGORY = _objCategory;
            }

            internal ToolTip(string _menuXML, CATEGORY _objCategory)
            {
                menuXML = _menuXML;
                objCATEGORY = _objCategory;
                propertyDictionary = new Dictionary<int, HeaderField>();
            }

            public CATEGORY GetCategory()
            {
                return objCATEGORY;
            }

            public string GetAsXML()
            {
                return menuXML;
            }

            public void SetProperty(int propertyIndex, string label, string description)
            {
                HeaderField tmpHeader = new HeaderField();
                tmpHeader.Label = label;
                tmpHeader.Description = description;
                // Setting an existing index replaces its entry instead of failing on a duplicate.
                propertyDictionary[propertyIndex] = tmpHeader;
            }

            public string GetLabel(int propertyIndex)
            {
                // Throws KeyNotFoundException for an index that was never set.
                return propertyDictionary[propertyIndex].Label;
            }

            public string GetDescription(int propertyIndex)
            {
                return propertyDictionary[propertyIndex].Description;
            }

        }

        /// <summary>
        /// Values are implicit integers in declaration order. Inserting a member renumbers every
        /// member after it.
        /// </summary>
        public enum CATEGORY { Activity, BEAS_WorkOrder, BlanketAgreement, BP, BPContact, Document, Draft, Employee, EquipmentCard, Item, NONE, Opportunity, ServiceCall, ServiceContract, TimeProject, TimeSubscription, WorkOrder, JournalEntry}
    }
}
