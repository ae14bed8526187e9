/*
 * Static relay that hands a DataSet to whichever handlers subscribe to OpenCube, doing nothing
 * when none are attached, plus a shared loaded flag.
 */
using System;
using System.Data;

namespace LayoutHelper
{
    public class CubeOpener
    {
        public delegate void OpenCube_Handler(DataSet ds);
        public static event OpenCube_Handler OpenCube;

        public static void StartOpenCube(DataSet ds)
        {
            if (OpenCube != null)
                OpenCube(ds);
        }

        public static Boolean isCubeLoaded = false;

    }
}
