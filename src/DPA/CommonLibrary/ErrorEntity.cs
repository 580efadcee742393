namespace DPA.CommonLibrary
{
    /// <summary>
    /// One row of an error list: a code, a name and a description, shown to the user as a table.
    /// </summary>
    public class ErrorEntity
    {
        public string ECode { get; set; }
        public string EName { get; set; }
        public string EDesc { get; set; }
        public string ECode1 { get; set; }
        public string EName1 { get; set; }
        public string EDesc1 { get; set; }
    }
}
