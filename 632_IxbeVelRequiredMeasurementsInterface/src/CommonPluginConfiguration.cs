namespace IxbeVel.RequiredMeasurements.Interface
{
    /// <summary>
    /// The settings a required-measurement configuration gives every plug-in alike: the text shown
    /// when requirements fail and whether a comment is then required.
    /// </summary>
    public class CommonPluginConfiguration
    {
        public string FailureDescription { get; set; }
        public bool IsCommentRequired { get; set; }
    }
}
