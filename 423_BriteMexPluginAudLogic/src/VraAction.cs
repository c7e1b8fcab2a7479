namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>Where a VRA reinforcer sits; the values are those of GarmeLia NorveriaDevice.Location.</summary>
    public enum VraLocation { Left, Right, Center }

    /// <summary>The VRA reinforcement that is running: effect, pattern and location.</summary>
    public struct VraAction
    {
        public int Effect { get; set; }
        public int Pattern { get; set; }
        public VraLocation Location { get; set; }
    }
}
