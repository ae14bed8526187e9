/*
 * Declares a class whose only member is an empty public constructor.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using System.Data.Common;

namespace IxbeRel.Data
{
    class FillAccountGroupMask
    {
        public FillAccountGroupMask()
        {

        }
    }
}
