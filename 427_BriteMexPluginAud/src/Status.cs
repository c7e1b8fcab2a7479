namespace BriteMex.Plugin.Aud
{
    /// <summary>General status</summary>
    public enum Status
    {
        /// <summary>Unknown</summary>
        Unknown,

        /// <summary>OK</summary>
        OK,

        /// <summary>Warning</summary>
        Warning,

        /// <summary>Error</summary>
        Error,

        // names the views and the noise handler use for the members above
        Unspecified = Unknown, Empty = Unknown, NotTested = Unknown,
        Ok = OK, Valid = OK, Confirmed = OK, Pass = OK,
        Deviating = Warning,
        Failed = Error, Fail = Error,
        // names 423 test data uses
        NotOk = Error, Warning2 = Warning,
        // names the audiometry external reporting (287) uses (other version)
        Undefined = Unknown
    }
}
