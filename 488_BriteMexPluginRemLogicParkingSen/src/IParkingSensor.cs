using System;
using System.Collections.Generic;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>The parking sensor part of the REM service interface (489 RemServiceInterface), as the parking sensor dialog (254) drives it.</summary>
    public interface IParkingSensor
    {
        event EventHandler<ParkingSensorProgressArgs> ParkingSensorProgress;

        /// <summary>The REUG curve as frequency and level (dB) pairs.</summary>
        event EventHandler<List<Tuple<int, int>>> ParkingSensorReugCurveUpdated;

        WindowPositionAndState FlooatingLiveFeedWindowPositionAndState { get; }

        void InitializeParkingSensor();

        void DisposeParkingSensor();

        void StartParkingSensor(EarStates ear = EarStates.Left);

        void StopParkingSensor();

        void LaunchHelp();

        void ShowFloatingLiveFeed(IntPtr owner, WindowPositionAndState windowPositionAndState, bool show);
    }
}
