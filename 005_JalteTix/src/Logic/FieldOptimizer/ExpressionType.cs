namespace JalteTix.Logic.FieldOptimizer
{
    /// <summary>
    /// Different expression types
    /// </summary>
    internal enum ExpressionType
    {
        /// <summary>
        /// CS-code is in the database
        /// </summary>
        CSCODE = 0,
        /// <summary>
        /// VB-code is in the database
        /// </summary>
        VBCODE = 1,
        /// <summary>
        /// SQL is in the database
        /// </summary>
        SQL = 10,
        /// <summary>
        /// A simple method with a simple regex formular (e.g. maxlength)
        /// </summary>
        REGEX = 20,
        /// <summary>
        /// Easy Function
        /// </summary>
        EASYFUNCTION = 30,
        /// <summary>
        /// Row Function
        /// </summary>
        ROWFUNCTION = 31
    }
}
