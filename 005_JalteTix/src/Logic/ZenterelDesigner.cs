/*
 * Reports on the layout designer module. IsInstalled looks up its module id in the framework's
 * LoadedModules, and IsRunning checks whether menu 43523 has a submenu with UID TALLANIX.
 */
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using System.Data.Common;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic
{
    class ZenterelDesigner
    {
        private const string DESIGNER_MODULE_ID = "Swiss Layout Designer";
     
        /// <summary>
        /// Evaluated on every access, so it reflects the modules loaded at the moment of the call.
        /// </summary>
        public static bool IsInstalled
        {
            get { return SwissAddonFramework.Global.LoadedModules.ContainsKey(DESIGNER_MODULE_ID); }
        }
      
        /// <summary>
        /// Open means menu 43523 currently has the TALLANIX submenu.
        /// </summary>
        public static bool IsRunning
        {
            get
            {
                // The menu is queried again on each read; nothing is cached.
                bool isOpen = false;
   
                    //check new UI
                    isOpen = MenuItem.GetFromUID("43523").SubMenus.Exists("TALLANIX");


          
                return isOpen;
            }
        }

       


    }
}
