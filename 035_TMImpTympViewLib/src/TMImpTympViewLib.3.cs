namespace TMImpTympViewLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///Delegate para manipular o evento _DGenericTMEvents_OnTympResultOverrideEventHandler
    ///</summary>
    [ComVisible(false)]
    public delegate void _DGenericTMEvents_OnTympResultOverrideEventHandler([In()] int lCurveIndex, [In()] int lNewType);
}
