using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SwissAddonFramework;

namespace SwissAddonFramework.UI.Components.Windows {
    /// <summary>
    /// Finds the client process that hosts this add-on, whose main window holds the document area.
    /// </summary>
    internal class SAPProcessFinder {

        [DllImport("KERNEL32.dll")]
        public static extern int CreateToolhelp32Snapshot(UInt32 flags, UInt32 processid);

        [DllImport("KERNEL32.DLL")]
        public static extern int CloseHandle(int handle);

        [DllImport("KERNEL32.DLL")]
        public static extern int Process32Next(int handle, ref ProcessEntry32 pe);

        /// <summary>
        /// Field order and types follow the Toolhelp process entry layout for marshaling;
        /// reordering them breaks Process32Next.
        /// </summary>
        public struct ProcessEntry32 {
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public Int32 pcPriClassBase;
            public uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
        }

        private Process process;

        public SAPProcessFinder() {
            SearchProcess();
        }

        /// <summary>
        /// Gets SAPProcess
        /// </summary>
        /// <returns></returns>
        public bool SearchProcess() {
            // Captured before the parent lookup so the title fallback below can scan it.
            Process[] processes = Process.GetProcesses();
            Process parent = null;
            process = null;


            try
            {
                // The process that started this add-on is taken as the client.
                parent = FindParentProcess();
                process = parent;
                if (parent != null)
                    return true;
            }
            catch (Exception e)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("Find parent process: " + e.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }

            //this searches process that correspond to the main window...
            string id = SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Title;

                // Fallback when the parent lookup throws or finds nothing: the first process whose main window
                // title equals the client's desktop title is taken.
                foreach (Process process in processes) {
                if (process.MainWindowTitle == id) {
                    if(parent == null || process.Id == parent.Id) {
                        this.process = process;
                        break;
                    }
                }
            }

            return this.process != null;
        }

        /// <summary>
        /// Returns the SAP Process
        /// </summary>
        public Process SAPProcess {
            get {
                return process;
            }
        }


        /// <summary>
        /// Searches for the parent process of the running application, for example SAP Client (hosts the application)
        /// </summary>
        /// <returns></returns>
        private Process FindParentProcess() {

            // Flag 2 asks for a snapshot of all processes.
            int handle = CreateToolhelp32Snapshot(2, 0);
            try
            {
                ProcessEntry32 pe = new ProcessEntry32();
                // Toolhelp reads dwSize to learn the structure size and fails the call when it is
                // not set.
                pe.dwSize = 296;

                int currentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;

                //for each process... 
                while (Process32Next(handle, ref pe) != 0)
                {
                    string exename = pe.szExeFile.ToString();

                    //if current process is matching...
                    if (currentProcessId == pe.th32ProcessID)
                    {
                        //return parent process
                            return System.Diagnostics.Process.GetProcessById(Convert.ToInt32(pe.th32ParentProcessID));
                        
                    }
                }
            }
            catch (Exception e)
            {
                // Rewrapped with the message only, so the original stack trace is lost.
                throw new Exception("FindParentProcess: " + e.Message);
            }
            finally
            {
                //always close handle
                CloseHandle(handle);

            }

            // Reached when the current process is not in the snapshot; the finally block has
            // already closed the handle.
            return null;

        }
    }
}
