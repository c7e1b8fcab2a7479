namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>Specifies what client data to examine</summary>
    public enum ClientDetails
    {
        /// <summary>The clients Id</summary>
        Id,

        /// <summary>The clients first name</summary>
        FirstName,

        /// <summary>The clients last name</summary>
        LastName,

        /// <summary>The clients birth date</summary>
        BirthDate,

        /// <summary>The clients gender</summary>
        Gender,
    }
}
