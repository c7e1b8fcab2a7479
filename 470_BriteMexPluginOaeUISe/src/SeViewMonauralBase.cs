using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;


namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// in order to have the xaml designer work
    /// the order of the class declaration and the file name is important.
    /// This class has to be declared first.
    /// </summary>
    public class SeViewMonauralBase : TeSeViewMonauralBase<SeSpectralResponseGraph>
    {
        /// <summary>
        /// Adds nothing; the closed generic type gives the XAML root a non-generic base class.
        /// </summary>
        public SeViewMonauralBase()
        {
        }
    }
}
