/*
 * Contract of the parking sensor dialog's view model. Init hands it the sensor, the selected ear,
 * the reug graph flag, an owner window handle and whether to show the intro. The other methods
 * push probe tube status, button presses, measurement state and FreeFit disconnection into it.
 */
using System;
using Jalvetro.Framework.DialogService.Interface;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Rem.UI.ParkingSensor
{
	/// <summary>The parking sensor dialog as the REM process (500 RemBase) opens and drives it.</summary>
	public interface IParkingSensorVM : IDialogViewModelEx, IDisposable, IDependency
	{
		event EventHandler<bool> ShowReugMonitorChangedEvent;

		bool HideIntroChecked { get; set; }

		void Init(IParkingSensor parkingSensor, bool isLeftEarSelected, bool reugGraphEnabled, IntPtr windowHandle, bool showIntro);

		void UpdateParkingSensorStatus(ProbeTubePositioningStatus status, double probeTubePosition, double proposedPushInDistance);

		void ButtonPressed();

		void SetMeasurementState(bool isMeasurementRunning);

		void FreeFitDisconnected();
	}
}
