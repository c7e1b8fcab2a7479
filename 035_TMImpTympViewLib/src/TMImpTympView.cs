namespace TMImpTympViewLib {
    
    
    /// <summary>
    /// The control's coclass interface: its dispatch interface and its event source together;
    /// new TMImpTympView() makes a TMImpTympViewClass.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("13AFC968-8F99-4CBE-8B21-C2C588C39A59")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(TMImpTympViewClass))]
    public interface TMImpTympView : _DGenericTM, _DGenericTMEvents_Event {
    }
    
    /// <summary>
    /// The event source of the control. Subscribing goes through _DGenericTMEvents_EventProvider,
    /// whose add_/remove_ methods advise a _DGenericTMEvents_SinkHelper on the control's
    /// connection point.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_DGenericTMEvents), typeof(_DGenericTMEvents_EventProvider))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface _DGenericTMEvents_Event {
    }
}
