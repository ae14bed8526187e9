namespace GarsaTia.Logic.SearchObjects.Documents
{
    /// <summary>
    /// Marks a document of the purchase side (vendor documents): it is offered for vendors and
    /// their contacts.
    /// </summary>
    interface IPurchaseDocument
    {
    }
}
