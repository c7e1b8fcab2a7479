/*
 * Declares the callback type for the OnRequestTympData event, which hands handlers three integers:
 * a curve selector, a test type and a probe tone.
 */
namespace TMImpThresholdViewLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComVisible(false) keeps this delegate type hidden from COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnRequestTympDataEventHandler([System.Runtime.InteropServices.InAttribute()] int CurveSelector, [System.Runtime.InteropServices.InAttribute()] int TestType, [System.Runtime.InteropServices.InAttribute()] int ProbeTone);
}
