/*
 * An enum type converter whose only change is passing this component's StringResources type to its
 * base.
 */
namespace BriteMex.Plugin.Rem.UI.Components
{
    public class GenderTypeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        #region Constructor

        public GenderTypeConverter()
            : base(typeof(UI.Components.StringResources))
        {
        }
        #endregion
    }
}
