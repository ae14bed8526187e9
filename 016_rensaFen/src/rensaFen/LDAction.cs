using System;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;

namespace rensaFen
{
    /// <summary>
    /// LDActions are used in LD Form to provide an easy framework for action handling
    /// user interface elements are addressed by its ID - actions can be specified by the button / control state
    /// and linked to the user interface element by its itemId
    /// 
    /// Menu Actions
    /// </summary>
    public class LDAction
    {
        /// <summary>
        /// Links the action to the user interface element with this id. type selects the triggering
        /// event.
        /// </summary>
        public String itemId;
        public LDActionType type;
        public String value;

        public enum LDActionType
        {
            Val, // on leave/focus
            Click // on clicking of user interface element
        }
    }
}
