namespace CaldaNia
{
    /// <summary>
    /// The same connection manager as DpaConnectionManager, under the name most DAL classes call.
    /// </summary>
    public class DorsanexConnectionManager : DpaConnectionManager
    {
    }
}
