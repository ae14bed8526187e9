namespace JalteTix.Logic.NewItem
{
    /// <summary>
    /// different control types
    /// </summary>
    internal enum ItemType
    {
        /// <summary>
        /// EditText
        /// </summary>
        TEXTEDIT,
        /// <summary>
        /// ComboBox
        /// </summary>
        COMBOBOX,
        /// <summary>
        /// ExtendedText
        /// </summary>
        EXTENDEDTEXT,
        /// <summary>
        /// CheckBox
        /// </summary>
        CHECKBOX
    }
}
