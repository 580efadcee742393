namespace DORSANEX.CommonLibrary
{
    /// <summary>
    /// The same helper as DPA.CommonLibrary.AHelper, reached under this namespace.
    /// </summary>
    public class AHelper : DPA.CommonLibrary.AHelper
    {
    }
}
