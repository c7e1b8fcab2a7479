namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The noise-exposure dosimeter of the audiometry service; it belongs to one service.
    /// </summary>
    public class Dosimeter
    {
        private readonly AudService _service;

        public Dosimeter(AudService service)
        {
            _service = service;
        }
    }
}
