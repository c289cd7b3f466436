namespace LormeMex.Parsers.Information.Model
{
    /// <summary>
    /// One visited page of the browser history.
    /// </summary>
    public class SafariHistory
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public int VisitCount { get; set; }
        public double LastVisitDate { get; set; }
    }
}
