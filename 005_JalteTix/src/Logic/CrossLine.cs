using System;
using JalteTix.Logic.Code;
using JalteTix.View;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic {
    /// <summary>
    /// Singleton whose window lives in the static field tw, shared by every caller.
    /// </summary>
    class CrossLine {

        private static CrossLine cl = null;
        public static CrossLineWindow tw;

        private CrossLine() { }
        public static CrossLine GetCrossLineObject() {
            if (cl == null) {
                cl = new CrossLine();
            }
            return cl;
        }

        /// <summary>
        /// Always creates a new window. It is neither shown nor positioned here.
        /// </summary>
        public void SetNewCrossLine(System.Drawing.Point crossPoint) {
            if (tw != null) {
                tw = null;
            }
            tw = new CrossLineWindow();
        }

        /// <summary>
        /// Failures are logged and not rethrown. Without a window, only a debug error is written.
        /// </summary>
        public void MoveCrossLine(int x, int y) {
            try {
                if (tw == null) {
                    Debug.WriteMessage("Moving the crossline not possible, because it's not initiated.", Debug.DebugLevel.ERROR);
                    return;
                }
                tw.SetDesktopLocation(x, y);
            } catch (Exception ex) {
                ModuleUtils.Log(ex);
            }
        }

        /// <summary>
        /// tw is cleared after closing, so later moves and removals report that no window exists.
        /// </summary>
        public void RemoveCrossLine() {
            if (tw == null) {
                Debug.WriteMessage("Removing the crossline not possible, because it's not initiated.", Debug.DebugLevel.ERROR);
                return;
            }
            tw.Close();
            tw = null;
        }
    }
}
