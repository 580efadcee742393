namespace DORSANEX.CommonLibrary
{
    /// <summary>
    /// The same error row as DPA.CommonLibrary.ErrorEntity, reached under this namespace.
    /// </summary>
    public class ErrorEntity : DPA.CommonLibrary.ErrorEntity
    {
    }
}
