/*
 * Wraps two Win32 calls as static helpers: one reads the local computer name and one lists the
 * server names seen on the network. The private constructor keeps the class from being
 * instantiated, and results are copied into managed strings before the native buffer is freed.
 */
using System;
using System.Runtime.InteropServices;


namespace GarteTo.Framework.Utilities
{
  /// <summary>
  /// MS Windows support methods
  /// </summary>
  [ComVisible(true)]
  public sealed class WinAPIUtilities
  {
    #region Init
    private WinAPIUtilities() { }
    #endregion Init

    #region Methods
    /// <summary>
    /// Retrieve name of the current computer
    /// </summary>
    /// <returns>Local NET name</returns>
    public static string GetComputerName()
    {
      // The buffer holds 64 characters. On success GetComputerNameW overwrites size with the
      // length it wrote, so exactly that many characters are read; a failed call returns null.
      string result = null;
      int size = 64;
      IntPtr buffer = Marshal.AllocCoTaskMem(size * sizeof(Char));
      if (GetComputerNameW(buffer, ref size) != 0)
      {
        result = Marshal.PtrToStringUni(buffer, size);
      }

      Marshal.FreeCoTaskMem(buffer);

      return result;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    static private extern int GetComputerNameW(IntPtr lpBuffer, ref int lpnSize);

    /// <summary>
    /// List computers in the local network
    /// </summary>
    /// <returns>All network host names in the local network</returns>
    public static string[] BrowseLocalNetwork()
    {
      int entriesread;
      int totalentries;

      IntPtr buffer;
      // Level 100 matches the SERVER_INFO_100 records read below. A nonzero result code throws
      // InvalidOperationException carrying that code.
      int res = NetServerEnum(IntPtr.Zero, 100, out buffer, -1, out entriesread, out totalentries, 3, IntPtr.Zero, IntPtr.Zero);
      if (res != 0)
      {
        throw new InvalidOperationException("NetServerEnum Error = " + res);
      }

      string[] results = new string[entriesread];

      IntPtr p = buffer;
      for (int i = 0; i < entriesread; i++)
      {
        SERVER_INFO_100 s = (SERVER_INFO_100) Marshal.PtrToStructure(p, typeof (SERVER_INFO_100));

        results[i] = s.sv100_name;

        // Moves to the next record by the struct's marshaled size, using a 64-bit address so the
        // arithmetic holds in 64-bit processes.
        p = new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof (SERVER_INFO_100)));
      }

      NetApiBufferFree(buffer);

      return results;
    }

    /// <summary>
    /// The field order and types must follow the native record, because PtrToStructure reads it
    /// sequentially.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct SERVER_INFO_100
    {
      public uint sv100_platform_id;
      [MarshalAs(UnmanagedType.LPWStr)]
      public string sv100_name;
    }

    [DllImport("Netapi32.dll", CharSet = CharSet.Auto)]
    private extern static int NetServerEnum(IntPtr servername, UInt32 level, out IntPtr bufptr,
      int prefmaxlen, out int entriesread, out int totalentries, UInt32 servertype, IntPtr domain, IntPtr resume_handle);

    [DllImport("Netapi32.dll", CharSet = CharSet.Auto)]
    [ExcludeDocumentation]
    public extern static int NetApiBufferFree(IntPtr buffer);

    #endregion Methods
  }
}
