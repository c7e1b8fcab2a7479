/*
 * Carries six separate debug switches. They control whether FFT and VU data are generated or
 * signalled, and whether the FFT is forced before or after the simulator. All six start false.
 * Consumers reading through IDebugValidation see getters only, so only code holding this concrete
 * type can change them.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public class DebugValidationConstants : IDebugValidation
    {
        private bool generateNoFft;
        private bool dontSignalFft;
        private bool generateNoVu;
        private bool dontSignalVu;
        /// <summary>
        /// The two Force flags are stored separately, and setting one does not clear the other.
        /// </summary>
        private bool forceFftAfterSimulator;
        private bool forceFftBeforeSimulator;

        public bool GenerateNoFft
        {
            get => this.generateNoFft;
            set => this.generateNoFft = value;
        }

        public bool DontSignalFft
        {
            get => this.dontSignalFft;
            set => this.dontSignalFft = value;
        }

        public bool GenerateNoVu
        {
            get => this.generateNoVu;
            set => this.generateNoVu = value;
        }

        public bool DontSignalVu
        {
            get => this.dontSignalVu;
            set => this.dontSignalVu = value;
        }

        public bool ForceFftAfterSimulator
        {
            get => this.forceFftAfterSimulator;
            set => this.forceFftAfterSimulator = value;
        }

        public bool ForceFftBeforeSimulator
        {
            get => this.forceFftBeforeSimulator;
            set => this.forceFftBeforeSimulator = value;
        }
    }
}
