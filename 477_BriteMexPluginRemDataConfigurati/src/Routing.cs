namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>List of the available channels routings.</summary>
    public enum Routing
    {
        /// <summary>Front on right channel and rear on left.</summary>
        FrontRear,

        /// <summary>Rear on right channel and front on left.</summary>
        RearFront,

        /// <summary>Front on both channels.</summary>
        FrontFront,

        /// <summary>Rear on both channels.</summary>
        RearRear,

        /// <summary>Routing chosen automatically (counts as front routing).</summary>
        Auto,

        // the free-style context menu's (497) names of a front or rear routing
        Front = FrontRear,
        Rear = RearFront
    }
}
