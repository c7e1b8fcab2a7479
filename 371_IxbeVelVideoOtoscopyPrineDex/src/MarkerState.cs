/*
 * Serializable marker record: VideoOtoscopyParser reads an image's drawing XML into an array of
 * these with XmlSerializer, then copies each one into the model's MarkerState.
 */
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;

namespace IxbeVel.VideoOtoscopy.PrineDex {
    public class MarkerState {
        /// <summary>
        /// XmlSerializer creates instances through this parameterless constructor and then fills
        /// the public setters, so removing it breaks drawing parsing.
        /// </summary>
        public MarkerState() { }
        public MarkerState(int id, Direction wedgeDirection, char? letter, MarkerPoint clickPoint, MarkerSize markerSize, MarkerType markerType) {
            Id = id;
            WedgeDirection = wedgeDirection;
            Letter = letter;
            ClickPoint = clickPoint;
            MarkerSize = markerSize;
            MarkerType = markerType;
        }
        public int Id { get; set; }
        public Direction WedgeDirection { get; set; }
        public char? Letter { get; set; }
        public MarkerPoint ClickPoint { get; set; }
        public MarkerSize MarkerSize { get; set; }
        public MarkerType MarkerType { get; set; }
    }
}
