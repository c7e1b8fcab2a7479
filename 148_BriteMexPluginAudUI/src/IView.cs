namespace BriteMex.Plugin.Aud.UI
{
    using BriteMex.Plugin;
    using BriteMex.Plugin.Aud;

    /// <summary>
    /// The view of a test modality as its process sees it: the selected ear, the notes, the
    /// calculated values (PTA, CPT-AMA, SII), activation and the graph context menu.
    /// Views that have no use for a member keep it empty.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// The ear the view shows as selected.
        /// </summary>
        EarStates SelectedEar { get; set; }

        /// <summary>
        /// The notes of the measurement.
        /// </summary>
        string Notes { get; set; }

        /// <summary>
        /// The text put before the notes.
        /// </summary>
        string NotesPrefix { get; set; }

        /// <summary>
        /// Shows the pure tone average.
        /// </summary>
        void SetPta(PtaInfo ptaInfo);

        /// <summary>
        /// Shows the CPT-AMA values of both ears.
        /// </summary>
        void SetCptAma(int cptAmaLeft, int cptAmaRight);

        /// <summary>
        /// Shows the speech intelligibility index of both ears.
        /// </summary>
        void SetSii(int siiLeft, int siiRight);

        /// <summary>
        /// Tells the view that its test modality became active or inactive.
        /// </summary>
        void Activate(bool activate);

        /// <summary>
        /// Opens the context menu of the graph in the given mode.
        /// </summary>
        void OpenGraphContextMenu(GraphContextMenuMode menuMode);
    }
}
