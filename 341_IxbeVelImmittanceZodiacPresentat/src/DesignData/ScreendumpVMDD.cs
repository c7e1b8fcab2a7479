using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Zodiac.Presentation.Screendump;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    /// <summary>
    /// Design data view model for the screen dump view. <br/>
    /// See <see cref="ScreendumpVM"/> for more details on properties/commands.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ScreendumpVMDD : ScreendumpVM
    {
        public ScreendumpVMDD()
            : base(null, null)
        {
        }
    }
}
