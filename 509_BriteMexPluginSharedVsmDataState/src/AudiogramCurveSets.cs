using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	public class AudiogramCurveSets : DualClass<AudiogramCurveSet>
	{
		public AudiogramCurveSets()
		{
			// The indexer must already return a set for each ear here, since Ear is assigned on it
			// without a null check.
			this[EarStates.Right].Ear = EarStates.Right;
			this[EarStates.Left].Ear = EarStates.Left;
		}
	}

	/// <summary>
	/// Binds one measurement session's metadata to the curve sets it produced; NewAction hands the
	/// same Action to both ears.
	/// </summary>
	public class Action
	{
		/// <summary>
		/// Flags if a check has been maden if this actioon is allowed to change.
		/// From audiological point of view it is preferable not to alter data
		/// that was entered before a certain point in time, somewhere around 30 minutes.
		/// To not allow change, it seems natural to not allow marking either, since this
		/// would make it meaningless to look at old measurements to check days curves.
		/// </summary>
		private bool editAllowed;

		public Action (IxbeVel.MeasurementMetaData.Interface.ActionData actionData)
		{
			this.actionData = actionData;
		}

		private AudiogramCurveSets audiogramCurveSets;

		public AudiogramCurveSets AudiogramCurveSets {
			get { return audiogramCurveSets; }
			set { audiogramCurveSets = value; }
		}

		/// <summary>
		/// Placeholder metadata with no data type and minimum dates, used until the constructor
		/// replaces it.
		/// </summary>
		private IxbeVel.MeasurementMetaData.Interface.ActionData actionData =
			new IxbeVel.MeasurementMetaData.Interface.ActionData (
				new IxbeVel.MeasurementMetaData.Interface.ActionId (
					NorsaVel.NoahDataTypeCodes.DataType.None,
					System.DateTime.MinValue), System.DateTime.MinValue, 0, 0, 0, 0,
				System.DateTime.MinValue, null, null);

		public IxbeVel.MeasurementMetaData.Interface.ActionData ActionData {
			get { return actionData; }
			set { actionData = value; }
		}

		public bool EditAllowed {
			get { return this.editAllowed; }
			set { this.editAllowed = value; }
		}
	}
}
