namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using BriteMex.Utility;

    /// <summary>Class to not show fields on Queries</summary>
    public class Invisible : IPropertyVisibility
    {
        /// <summary>Gets if the field / property shall be visible in configuration surface or not.</summary>
        public bool Visible { get { return false; } }
    }

}
