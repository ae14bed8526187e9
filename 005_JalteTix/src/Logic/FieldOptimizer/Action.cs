namespace JalteTix.Logic.FieldOptimizer
{
    /// <summary>
    /// Possible actions
    /// </summary>
    internal enum Action
    {
        /// <summary>
        /// Determines whether a value is valid
        /// </summary>
        VALIDATE,
        /// <summary>
        /// Changes a value
        /// </summary>
        CHANGE_VALUES
    }

}
