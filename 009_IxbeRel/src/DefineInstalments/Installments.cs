/*
 * Entry points for the add-on. PreInstall makes sure the COR_DOC6 user table exists by using the
 * DAO of a fresh InstalmentDTO. Run starts the instalment copy listener and registers the function
 * buttons. A failure in either method is not rethrown: its message and stack trace go to the debug
 * log and a short error goes to the status bar.
 */
using System;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;

namespace DefineInstalments
{
    public class Installments
    {
        public static bool PreInstall()
        {
            try
            {
                InstalmentDTO dto = new InstalmentDTO();
                if (dto.DAO.TableExists() == false)
                {
                    dto.DAO.CreateTable();
                }
            }
            catch (Exception ex)
            {
                string ErrorTxt = "zenterel accounting & reports: Failed to create table: COR_DOC6";
                Debug.WriteMessage(string.Format("{0}\n{1}\n{2}", ErrorTxt, ex.Message, ex.StackTrace), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(ErrorTxt);
            }
            return false;
        }
        public static void Run()
        {
            try
            {
                // Initialize itself is empty, but reading Instance runs the private constructor
                // that subscribes the event handlers, so this line is what wires up the listeners.
                InstalmentCopyListener.Instance.Initialize();

                FunctionButtonManager.Instance.RegisterFunctionButtons();
            }
            catch (Exception ex)
            {
                string ErrorTxt = "zenterel accounting & reports: Failed to start zenterel cash package";
                Debug.WriteMessage(string.Format("{0}\n{1}\n{2}", ErrorTxt, ex.Message, ex.StackTrace), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(ErrorTxt);
            }
        }

        public void Terminate()
        {
        }
    }
}
