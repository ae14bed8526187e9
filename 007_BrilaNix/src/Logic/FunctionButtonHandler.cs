using System;
using BrilaNix.Data;
using BrilaNix.View;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.FunctionButton;
using SwissAddonFramework.Utils;

namespace BrilaNix.Logic {
    class FunctionButtonHandler {
        private static FunctionButtonHandler _instance;
        public static FunctionButtonHandler Instance {
            get {
                if(_instance == null)
                    _instance = new FunctionButtonHandler();
                return _instance;
            }
        }

        /// <summary>
        /// Registers the parameter button on the form type RENROLOR_UDT_CONFIG when the singleton is
        /// first created.
        /// </summary>
        private FunctionButtonHandler() {
            //Register function buttons
            FunctionButton button = new FunctionButton("OpenParams", "Open Parameters", "RENROLOR_UDT_CONFIG", functionButtonPressed, string.Empty, false);
            button.Add();
        }

        /// <summary>
        /// Calling this through Instance forces the constructor, and so the button registration, to
        /// run.
        /// </summary>
        public void Initialize() {
            //do nothing. I'm just explicitly calling the constructor.
        }

        private void functionButtonPressed(FunctionButtonEvent e) {
            try {
                LayoutHelper.LD.OpenMenuByParentAndName("47616", "TALLANIX_PARAM");
            }
            catch (Exception ex) {
                // Failures are only logged. The user gets no message.
                UDTUtils.Log(ex);
            }
        }
    }
}
