namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// A marker drawn on a picture, known by the id of its marker.
    /// </summary>
    public interface IWithId
    {
        int Id { get; }
    }
}
