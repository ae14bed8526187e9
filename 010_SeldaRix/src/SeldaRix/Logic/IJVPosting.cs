using Microsoft.Office.Interop.Excel;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;

namespace SeldaRix.Logic
{
    /// <summary>
    /// Obtained from JVPostingFactory with the parsed rows. Reference is set before Post.
    /// </summary>
    internal interface IJVPosting
    {
        //excel file reference to insert in journal vouchers
        string Reference { get; set; }

        //action that executes the posting
        void Post();
    }
}
