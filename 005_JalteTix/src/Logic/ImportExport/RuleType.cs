namespace JalteTix.Logic.ImportExport
{
    /// <summary>
    /// Utility rule types
    /// </summary>
    internal enum RuleType
    {
        /// <summary>
        /// Field Optimizer
        /// </summary>
        FIELDOPTIMIZER = 0,
        /// <summary>
        /// Item Placement
        /// </summary>
        ITEMPLACEMENT,
        /// <summary>
        /// Function Button
        /// </summary>
        FUNCTIONBUTTON,
        /// <summary>
        /// New Item
        /// </summary>
        NEWITEMS,
        /// <summary>
        /// Extended Code
        /// </summary>
        EXTENDEDCODE
    }
}
