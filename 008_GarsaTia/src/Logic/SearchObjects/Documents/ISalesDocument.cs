namespace GarsaTia.Logic.SearchObjects.Documents
{
    /// <summary>
    /// Marks a document of the sales side (customer documents): it gets the sales icon and is
    /// offered for customers and their contacts.
    /// </summary>
    interface ISalesDocument
    {
    }
}
