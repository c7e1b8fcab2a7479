namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// A text per ear, e.g. the SISI or DLI comments of both ears that one change sets together.
    /// </summary>
    public interface ILeftAndRightString {
        string Left { get; set; }
        string Right { get; set; }
    }

    // The plain holder the SISI and DLI views fill
    public class TwoStrings : ILeftAndRightString {
        public string Left { get; set; }
        public string Right { get; set; }
    }
}
