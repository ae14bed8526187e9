/*
 * Singleton entry point that loads all grid configurations once through GridConfig.GetAll and
 * passes that same list to four handlers, so the menu, function button, new tab and right-click
 * setups all work from one snapshot. Terminate removes only the menus created by the menu and
 * right-click handlers.
 */
using JalteTix.Logic.GridHandler;
using QWhale.Common;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System.Collections.Generic;

namespace JalteTix.Logic.GridHandler
{
    internal class GridHandler
    {
        private static GridHandler instance;
        public static GridHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GridHandler();
                }
                return instance;
            }
        }

        private GridHandler() { }

        public void Initialize()
        {
            List<GridConfig> configs = GridConfig.GetAll();
            MenuHandler.Instance.Initialize(configs);
            FunctionButtonHandler.Instance.Initialize(configs);
            NewTabHandler.Instance.Initialize(configs);
            RightClickHandler.Instance.Initialize(configs);
        }

        public void Terminate()
        {
            MenuHandler.Instance.RemoveAllMenus();
            RightClickHandler.Instance.RemoveAllMenus();
        }
    }
}
