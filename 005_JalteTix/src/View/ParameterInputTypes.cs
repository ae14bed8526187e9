namespace JalteTix.View
{
    /// <summary>
    /// Different input types for validation parameters
    /// </summary>
    internal enum ParameterInputTypes
    {
        /// <summary>
        /// EditText
        /// </summary>
        Textfield,
        /// <summary>
        /// ComboBox
        /// </summary>
        ComboBox,
        /// <summary>
        /// CheckBox
        /// </summary>
        CheckBox
    }
}
