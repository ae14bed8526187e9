/*
 * Contract reporting the caller's origin (preview flag or form type) and its submitted parameters.
 */
using SAPbouiCOM;

namespace LayoutHelper
{
    public interface IGeneral
    {
        bool OriginatingFromPreview { get; }
        string OriginatingFormType { get; }
        ISubmittedParameters SubmittedParams { get; }
    }
}
