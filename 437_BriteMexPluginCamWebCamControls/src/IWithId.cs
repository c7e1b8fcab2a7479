namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// A marker drawn on a picture, known by the id of its marker.
    /// </summary>
    internal interface IWithId
    {
        int Id { get; }
    }
}
