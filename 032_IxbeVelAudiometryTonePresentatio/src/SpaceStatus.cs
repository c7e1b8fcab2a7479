namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    /// <summary>
    /// Whether a symbol's place is free or already taken by an offset or non-offset symbol.
    /// </summary>
    public enum SpaceStatus
    {
        Empty,
        OccupiedByNotOffset,
        OccupiedByOffset,

        // The names the tone audiogram graph (311) gives the same states (a point
        // over one with an offset is relocated, over one without it stays); the legend's NoSpace
        // has no counterpart.
        Normal = Empty,
        OccupiedButOk = OccupiedByNotOffset,
        RelocatedAdjacentSpace = OccupiedByOffset,
        NoSpace = 49152
    }
}
