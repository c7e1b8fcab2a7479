namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// Values are sent to the firmware as numbers 0 to 2, so names and order must stay fixed.
    /// </summary>
    public enum TympStopRequest
    {
        // DO NOT change this enum. It is used to notify zodiac firmware 
        NoRequest = 0,  //0: RunTest_NoRequest
        MakeNewCurveRequest,  //1: RunTest_MakeNewCurveRequest
        FullStopRequest  //2: RunTest_FullStopRequest
    }
}
