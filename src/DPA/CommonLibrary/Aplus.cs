namespace DPA.CommonLibrary
{
    /// <summary>
    /// The product variant a program runs as (AHelper.SystemType).
    /// </summary>
    public enum Aplus
    {
        Kharid,
        Forosh,
        ERP,
        JalnovoDpa
    }
}
