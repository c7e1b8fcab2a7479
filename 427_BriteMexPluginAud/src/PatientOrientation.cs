namespace BriteMex.Plugin.Aud
{
    /// <summary> Defines the data.  see ACP interface. </summary>
    public enum PatientOrientation
    {
        /// <summary>
        /// Values are implicit (0, 1, 2), so inserting a member shifts every later orientation
        /// value.
        /// </summary>
        Degree_0,
        Degree_45,
        Degree_90,
        // names 432 uses (other version) for the portable speech RETSPL table (keys of one dictionary, so distinct), no counterpart
        Adult = 28672, Child = 28673, Infant = 28674,
        // names 433's multi-speaker panel uses
        Degree0 = Degree_0, Degree45 = Degree_45, Degree90 = Degree_90
    }
}
