namespace NorvoVex {
    /// <summary>
    /// Marker exception reported when the log viewer starts with a new version.
    /// </summary>
    public class  LogViewerInitialized : System.Exception {
        
        /// <summary>
        /// LogViewerInitialized
        /// </summary>
        public LogViewerInitialized() {
        }
    }
}
