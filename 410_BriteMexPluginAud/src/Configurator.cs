/*
 * Builds the plugin's shared components and registers each one in the plugin container under a
 * fixed string key. Other code finds them by that key, as BekesyTest does with "Configuration" and
 * "BekesyProcess". Registration runs first for every component, and only then is
 * InitializeComponent called on each one that implements IInitialize. By the time any component
 * initializes, every other named component is already in the container and can be looked up. Most
 * factories construct a fresh object, but the service factory returns AudService.CleanInstance.
 */
using System;
using System.ComponentModel;

using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud {
    static class Configurator {
        #region Construction, Destruction and Cleanup

        static Configurator() { }

        /// <summary>
        /// Renaming any key here breaks every lookup that uses the old name. Configuration is
        /// registered first, so it is the earliest component present in the container.
        /// </summary>
        internal static void CreateInstances() {
            AudPlugin.AddToMyContainer(CreateConfiguration(), "Configuration");
            AudPlugin.AddToMyContainer(CreateDeviceManager(), "DeviceManager");
            AudPlugin.AddToMyContainer(CreateACPDevice(), "ACPDevice");
            AudPlugin.AddToMyContainer(CreateService(), "Services");
            AudPlugin.AddToMyContainer(CreateToneProcess(), "ToneProcess");
            AudPlugin.AddToMyContainer(CreateSpeechProcess(), "SpeechProcess");
            AudPlugin.AddToMyContainer(CreateSISIProcess(), "SISIProcess");
            AudPlugin.AddToMyContainer(CreateABLBProcess(), "ABLBProcess");
            AudPlugin.AddToMyContainer(CreateMLDProcess(), "MLDProcess");
            AudPlugin.AddToMyContainer(CreateDLIProcess(), "DLIProcess");
            AudPlugin.AddToMyContainer(CreateQuickSINProcess(), "QuickSINProcess");
            AudPlugin.AddToMyContainer(CreateLipReadProcess(), "LipReadProcess");
            AudPlugin.AddToMyContainer(CreateBekesyProcess(), "BekesyProcess");
            AudPlugin.AddToMyContainer(CreatePediatricProcess(), "PediatricProcess");
            AudPlugin.AddToMyContainer(CreateLoudnessScalingProcess(), "LoudnessScalingProcess");
            AudPlugin.AddToMyContainer(CreateOldenburgProcess(), "OldenburgProcess");
            AudPlugin.AddToMyContainer(CreateTinnitusProcess(), "TinnitusProcess");
            AudPlugin.AddToMyContainer(CreateANLProcess(), "ANLProcess");

            // This loop runs as a separate pass after all registrations rather than inside each
            // factory. That way no component initializes while components registered after it are
            // still missing from the container.
            foreach(Object obj in AudPlugin.MyContainer.Components) {
                if(obj is IInitialize)
                    ((IInitialize)obj).InitializeComponent();
            }
        }

        private static IAudioDevice CreateDeviceManager() {
            return new AudioDevice();
        }

        private static IACP CreateACPDevice() {
            return new ACPDevice();
        }

        /// <summary>
        /// Unlike the other factories, this one returns the static AudService.CleanInstance instead
        /// of constructing with new.
        /// </summary>
        private static AudService CreateService() {
            return AudService.CleanInstance;
        }

        private static IComponent CreateToneProcess() {
            return new ToneProcess();
        }

        private static IComponent CreateSpeechProcess() {
            return new SpeechProcess();
        }

        private static IComponent CreateSISIProcess() {
            return new SISIProcess();
        }

        private static IComponent CreateABLBProcess() {
            return new ABLBProcess();
        }

        private static IComponent CreateMLDProcess() {
            return new MLDProcess();
        }

        private static IComponent CreateDLIProcess() {
            return new DLIProcess();
        }

        private static IComponent CreateQuickSINProcess() {
            return new QuickSINProcess();
        }

        private static IComponent CreateLipReadProcess() {
            return new LipReadProcess();
        }

        private static IComponent CreateBekesyProcess() {
            return new BekesyProcess();
        }

        private static IComponent CreatePediatricProcess() {
            return new PediatricProcess();
        }

        private static IComponent CreateLoudnessScalingProcess() {
            return new LoudnessScalingProcess();
        }

        private static IComponent CreateTinnitusProcess() {
            return new TinnitusProcess();
        }

        private static IComponent CreateANLProcess() {
            return new ANLProcess();
        }

        private static IComponent CreateOldenburgProcess() {
            return new OldenburgProcess();
        }

        /// <summary>
        /// The result is registered under "Configuration", which test modalities cast to
        /// IPersistConfiguration when they read or write their settings.
        /// </summary>
        private static IComponent CreateConfiguration() {
            return new Configuration();
        }

        #endregion
    }
}
