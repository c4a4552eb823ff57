namespace CustomerApp.Common.Models
{
    /// <summary>
    /// A map cluster: how many listings it stands for and where it is drawn.
    /// </summary>
    public class ClusterResult
    {
        public int TotalDispositions { get; set; }

        public Coordinate Coordinate { get; set; }
    }
}
