/*
 * Base for audiometer commands that carry one new value of type T. The constructor resolves the
 * requested virtual channel to a physical channel. ExecuteCommand runs Execute and turns any
 * exception into a warning dialog and a false result. Execute asks the subclass for settings and
 * sends them only when the device is connected and controllable.
 */
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal abstract class CPCommandBase<T> : IAudiometerControlCommand
    {
        protected IAudioDevice Audiometer;
        protected Channel Channel;
        protected T TheNewValue;
        protected IConfiguration Config;

        protected abstract MeasurementSettings GetMeasurementSettings();

        internal CPCommandBase(IAudioDevice audiometer, T theNewValue, VirtualChannel? channel = null, IConfiguration config = null)
        {
            if (audiometer == null)
            {
                Diagnostics.OdsTrace.Instance.WriteErrorAndFail("CPCommandBase constructor says: The audiometer is null!");
            }
            Audiometer = audiometer;
            // No channel given means free-field use. A given value is mapped to Ch1 or Ch2, and
            // the two relative cases read the device's current stimulus channel.
            if(channel.HasValue)
            {
              switch (channel)
              {
                case VirtualChannel.ActiveChannel:
                  Channel = audiometer.GetStimulusChannel();
                  break;
                case VirtualChannel.AntiActiveChannel:
                  // Picks the opposite of the stimulus channel: a stimulus on Ch1 gives Ch2, and
                  // any other value gives Ch1.
                  Channel = audiometer.GetStimulusChannel() == Channel.Ch1 ? Channel.Ch2 : Channel.Ch1;
                  break;
                case VirtualChannel.Ch1:
                  Channel = Channel.Ch1;
                  break;
                case VirtualChannel.Ch2:
                  Channel = Channel.Ch2;
                  break;
                default:
                  throw new ArgumentOutOfRangeException(string.Format("Invalid argument: Channel.{0}", channel));
              }
            }
            else
            {
              Channel = Channel.Ch1; // Free Field operation. Always based on channel 1.
            }
            TheNewValue = theNewValue;
            Config = config;
        }

        /// <summary>
        /// Returns true whenever Execute finishes without throwing, including when CanExecute is
        /// false and nothing is sent.
        /// </summary>
        bool IAudiometerControlCommand.ExecuteCommand()
        {
            try
            {
                Execute();
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.ExceptionHandler.ShowWarningDialog(ex.Message, System.Windows.Forms.MessageBoxButtons.OK);
            }
            return false;
        }

        protected internal virtual void Execute()
        {
            if (CanExecute)
            {
                MeasurementSettings m = GetMeasurementSettings();
                // A null result from the subclass means nothing is sent to the device.
                if (m != null)
                {
                    Audiometer.SetMeasurementSettings(m);
                }
            }
        }

        protected internal virtual bool CanExecute
        {
            // Both conditions must hold: the device must be connected and must report that it can
            // be controlled.
            get {return ((IMeasurementDevice)Audiometer).Connected && Audiometer.DeviceCapabilities.CanBeControlled;}
        }
    }
}
