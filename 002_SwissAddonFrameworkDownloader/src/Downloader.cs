/*
 * Loads an assembly named Installer by display name, creates an instance of a type named in a
 * string, and calls its Start method through late binding, passing the current working directory.
 * Loading and invoking each have their own catch, which shows the exception message in an error
 * dialog and asks the application to exit.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SwissAddonFramework.Downloader
{
    public class Downloader
    {
        public Downloader()
        {
            // Declared outside the try so the invoke step can reach it; if the named type is not
            // found, CreateInstance returns null and the call below fails inside the second catch.
            object installer = null;

            try
            {
                Assembly assembly = AppDomain.CurrentDomain.Load("Installer");

                installer = assembly.CreateInstance("privoRa.Installer.Installer");
            }
            catch (Exception ex)
            {
				string message = "zenterel.exe:\nCould not load Installer.dll. Please contact your SAP sales partner.\n\nMessage: " + ex.Message;

                MessageBox.Show(message, "zenterel", MessageBoxButtons.OK, MessageBoxIcon.Error);

                Application.Exit();
                // Application.Exit does not end this constructor, so returning here keeps the
                // invoke step from running.
                return;
            }

            try
            {
                // Start is looked up by name at runtime, so a missing or mismatched method only
                // shows up as an exception here.
                installer.GetType().InvokeMember(
                    "Start",
                    BindingFlags.InvokeMethod,
                    null,
                    installer,
                    new object[]
                    {
                        Environment.CurrentDirectory
                    }
                );
            }
            catch (Exception ex)
            {
				string message = "zenterel.exe:\nCrash detected. Please contact your SAP sales partner.\n\nMessage: " + ex.Message;

                MessageBox.Show(message, "zenterel", MessageBoxButtons.OK, MessageBoxIcon.Error);

                Application.Exit();
            }
        }
    }
}
