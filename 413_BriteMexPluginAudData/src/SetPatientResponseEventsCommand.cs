/*
 * Maps the ear whose responder is enabled to a PatientResponseEventSelect value and sends that
 * value as a one-argument ASCII command.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Chooses the patient response buttons whose presses are reported (PRE replies): "PRE selection;" with a PatientResponseEventSelect value.
    /// </summary>
    internal class SetPatientResponseEventsCommand : AlligatorCommand, ISetPatientResponseEvents
    {
        public EarStates ResponderEnabled { get; set; }

        public override byte[] GetCommand()
        {
            PatientResponseEventSelect select;
            // Left and Right each ask for their own button only, Binaural asks for both, and every
            // other state asks for no events.
            switch (this.ResponderEnabled)
            {
                case EarStates.Left:
                    select = PatientResponseEventSelect.WantLeftButtonEvent;
                    break;
                case EarStates.Right:
                    select = PatientResponseEventSelect.WantRightButtonEvent;
                    break;
                case EarStates.Binaural:
                    select = PatientResponseEventSelect.WantLeftRightButtonEvent;
                    break;
                default:
                    select = PatientResponseEventSelect.WantNoEvents;
                    break;
            }
            // The choice is sent as its integer value in the invariant culture, followed by the
            // semicolon that closes each of these commands.
            return Encoding.ASCII.GetBytes("PRE " + ((int)select).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
