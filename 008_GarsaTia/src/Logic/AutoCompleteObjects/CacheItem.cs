/*
 * Record the autocomplete cache stores per entry: key, display text, keyword text and detail text.
 * Copy makes a new item with the same four values, and subclasses override it to add their own
 * fields.
 */
namespace GarsaTia.Logic.AutoCompleteObjects
{
    public class CacheItem
    {
        public string Key;
        public string Description;
        public string KeyWords;
        public string DetailDescription;

        public virtual CacheItem Copy()
        {
            return new CacheItem { Key = this.Key, Description = this.Description, DetailDescription = this.DetailDescription , KeyWords = this.KeyWords};
        }
    }
}
