/*
 * Frees managed memory and then, on Windows NT, asks the OS to trim the process working set.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Debug = SwissAddonFramework.Messaging.Debug;

namespace GarsaTia
{
    public class MemoryManagement
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int SetProcessWorkingSetSize(IntPtr process, int minimumWorkingSetSize,
            int maximumWorkingSetSize);

        public static void FlushMemory()
        {
            //Garbage-collect all generations.
            GC.Collect();

            GC.WaitForPendingFinalizers();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes tells Windows to remove as many pages as possible from
                // the working set.
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
    }

}
