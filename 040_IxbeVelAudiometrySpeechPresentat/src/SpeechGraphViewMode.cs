namespace IxbeVel.Audiometry.SpeechPresentation.Interface
{
    /// <summary>
    /// Enthaml alle Anzeegearten, die im UI für einen angezegten Sprachaudiograph möglich sind.
    /// </summary>
    public enum SpeechGraphViewMode
    {
        /// <summary>
        /// linkes Ohr anzeigen
        /// </summary>
        Left,

        /// <summary>
        /// rechtes Ohr anzeigen
        /// </summary>
        Right,

        /// <summary>
        /// binaural anzeigen
        /// </summary>
        Binaural,

        /// <summary>
        /// kombiniert anzeigen
        /// </summary>
        Combined,
        // Names the speech presentation (306) gives (Both shows every curve, Bone its third
        // curve, the one the report element's Binaural choice shows)
        Both = Combined,
        Bone = Binaural
    }
}
