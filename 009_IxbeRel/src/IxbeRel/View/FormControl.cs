namespace IxbeRel.View
{
    /// <summary>
    /// The accounting module's forms. Its forms open from their own menu entry and function buttons
    /// (mapping: CORFINMAP, instalments: "Define Installments"), so it attaches no further handlers.
    /// </summary>
    internal class FormControl
    {
        public FormControl()
        {
        }
    }
}
