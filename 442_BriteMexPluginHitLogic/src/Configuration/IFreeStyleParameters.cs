namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Free-style setups implement this to render themselves as short or long HTML text for
    /// display.
    /// </summary>
    public interface IFreeStyleParameters
    {
        /// <summary>
        /// Function for making short html string 
        /// </summary>
        /// <returns></returns>
        string ToShortString();

        /// <summary>
        /// Function for making long html string 
        /// </summary>
        /// <returns></returns>
        string ToLongString();

    }
}
