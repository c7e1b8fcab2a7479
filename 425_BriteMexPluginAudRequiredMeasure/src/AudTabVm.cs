/*
 * Top-level view model of the tab: it pairs the content view model, received from the container,
 * with the tab's header text. It is registered under IAudTabVm.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    [RegisterType(typeof(IAudTabVm))]
    public sealed class AudTabVm : ViewModelBase, IAudTabVm, ISingletonInScopeDependency
    {
        public AudTabVm(IAudTabContentVm content)
        {
            TabContent = content;
        }

        #region IPluginVm properties
        public IAudTabContentVm TabContent
        {
            get
            {
                return GetValue<IAudTabContentVm>();
            }
            private set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// The header is read from the StringResource entry Audiometry on each get; it has no
        /// setter, so nothing is stored.
        /// </summary>
        public string TabHeader
        {
            get
            {
                return StringResource.Audiometry;
            }
        }
        #endregion
    }
}
