namespace IxbeVel.VideoOtoscopy.PrineDex {
    /// <summary>
    /// A marker's click point as XmlSerializer reads it from a picture's drawing XML (X and Y
    /// elements); the model's MarkerPoint has no parameterless constructor, so XmlSerializer
    /// cannot build it.
    /// </summary>
    public class MarkerPoint {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
