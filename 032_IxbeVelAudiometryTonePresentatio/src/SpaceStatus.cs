namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    /// <summary>
    /// Whether a symbol's place is free or already taken by an offset or non-offset symbol.
    /// </summary>
    public enum SpaceStatus
    {
        Empty,
        OccupiedByNotOffset,
        OccupiedByOffset
    }
}
