/*
 * Sends patient data as five firmware strings in fixed order: id, last name, first name, birth
 * date, then initials.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using NorsaVel.Devices.ZodiacRaw;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DataModel.Interface.Patient;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region PATIENT_Command

	internal class PATIENT_Command : AckReplyCommand
	{
		public PATIENT_Command(string id, string lastName, string firstName,
			string birtDate, string initials) : base(
				"PATIENT",
				id.ToFwString(), lastName.ToFwString(), firstName.ToFwString(),
				birtDate.ToFwString(), initials.ToFwString()){}
	}

	#endregion
}
