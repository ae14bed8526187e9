namespace GarsaTia.View
{
    /// <summary>
    /// Holds three settable strings, a category id, a field and a table name, with no behaviour.
    /// </summary>
    class FieldSettingItem
    {
        public string CategoryId { get; set; }
        public string Field { get; set; }
        public string Table { get; set; }
    }
}
