/*
 * Holds the two child view models of the tab content, the tone control and the speech control, and
 * exposes them as read-only properties. It is registered under IAudTabContentVm, so the container
 * builds it and supplies both children.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    [RegisterType(typeof(IAudTabContentVm))]
    public sealed class AudTabContentVm : ViewModelBase, IAudTabContentVm, ISingletonInScopeDependency
    {
        /// <summary>
        /// Both children are injected and set once here; the private setters keep them from being
        /// replaced afterwards.
        /// </summary>
        public AudTabContentVm(IToneControlVm toneControl, ISpeechControlVm speechControl)
        {
            ToneControl = toneControl;
            SpeechControl = speechControl;
        }

        #region Public properties

        public IToneControlVm ToneControl
        {
            get
            {
                return GetValue<IToneControlVm>();
            }

            private set
            {
                SetValue(value);
            }
        }

        public ISpeechControlVm SpeechControl
        {
            get
            {
                return GetValue<ISpeechControlVm>();
            }

            private set
            {
                SetValue(value);
            }
        }

        #endregion
    }
}
