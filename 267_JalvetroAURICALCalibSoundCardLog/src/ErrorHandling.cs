using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{

    public class ErrorHandling
    {


        public delegate void ExceptionHandler(string exMessage);
        /// <summary>Event raised when the handler has an error to show </summary>
        public static event ExceptionHandler SendError;

        /// <summary>
        /// if the event <c>SendError</c> is not null then it gets triggered, otherwise, it is ignored.
        /// </summary>
        /// <param name="errorMesage"> The message to send out as an error </param>
        public static void ShowError(string errorMesage)
        {
            // With no subscriber, the message is dropped and no abort happens either, so running
            // actions only stop when someone is listening.
            if (SendError != null)
            {

                SendError(errorMesage);
                // Raising the error also aborts running audio actions, and that makes IsAborted
                // return true.
                PCAudioData.AbortActions();
            }
        }

        public static event System.Threading.ThreadExceptionEventHandler DeviceError;
        /// <summary>
        /// Something is trying to report <c>HIModule.DeviceError</c>; modifed here and sent along.
        /// </summary>
        /// <param name="sender">The device that asked for this, we pass it on as is.</param>
        /// <param name="e">The Exception that the device tried to report passed along with an extra string on the end..</param>
        public static void SendDeviceError(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            if (DeviceError != null)
                DeviceError(sender, e);
        }
        /// <summary>
        /// <c>ShowWarningDialog</c> is the standard error handling method of the Suite.
        /// It constructs a MessageBox with the text, and the buttons we need to run this thing in 
        /// standalone mode, and <b>freezes</b> all processing until the user triggers a response.
        /// </summary>
        /// <param name="text">The text to be shown inside of the dialog box.</param>
        /// <param name="owner">The owning window, either do not set this or set it to null since we cannot handle
        /// window handles from here.</param>
        /// <param name="buttons">The buttons we want to allow for this dialog box..</param>
        /// <returns></returns>
        public static DialogResult ShowWarningDialog(string text, IWin32Window owner, MessageBoxButtons buttons)
        {
            // Uses the text before the first dot of the domain name, for example "RoomTune" from
            // "RoomTune.exe".
            string appShortName = AppDomain.CurrentDomain.FriendlyName.Split('.')[0];
            string title = String.Format("{0} - {1}", appShortName, Properties.Resources.Warning);
            return BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(text, owner, buttons, title);
        }

    }
}
