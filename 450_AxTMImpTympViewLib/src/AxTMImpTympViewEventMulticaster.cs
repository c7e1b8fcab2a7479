/*
 * Receives events from a COM tympanometry view component and re-raises each one through the owning
 * AxTMImpTympView wrapper. Each handler packs its arguments, unchanged and in the same order, into
 * a matching event-arguments object. It then passes that object, with the parent as sender, to the
 * parent's RaiseOn method for that event. Handlers without arguments pass a new System.EventArgs
 * instead. The only shared state is the parent reference, set in the constructor.
 */
using System;
using System.Runtime.InteropServices;
namespace AxTMImpTympViewLib {
using TMImpTympViewLib;

using System;
using System.Runtime.InteropServices;


/// <summary>
/// With ClassInterfaceType.None no class interface is generated, so COM reaches this object only
/// through the _DGenericTMEvents interface it implements.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
public  class AxTMImpTympViewEventMulticaster : _DGenericTMEvents
{
    /// <summary>
    /// The constructor does not check this for null; a null parent makes the first incoming event
    /// throw NullReferenceException.
    /// </summary>
    private AxTMImpTympView parent;

    public AxTMImpTympViewEventMulticaster(AxTMImpTympView parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// The handlers are virtual, so a subclass can intercept an event before it reaches the parent.
    /// </summary>
    public virtual void OnReflexDetectedOverride(int lAddrTNewCrvSel, string bstrCurveStructGUID)
    {
        _DGenericTMEvents_OnReflexDetectedOverrideEvent e = 
                new _DGenericTMEvents_OnReflexDetectedOverrideEvent(lAddrTNewCrvSel, bstrCurveStructGUID);
        // The parent, not this sink, is passed as sender, so subscribers see the control as the
        // event source.
        parent.RaiseOnOnReflexDetectedOverride(parent, e);
    
    }

    public virtual void OnTympResultOverride(int lCurveIndex, int lNewType)
    {
        _DGenericTMEvents_OnTympResultOverrideEvent e = 
                new _DGenericTMEvents_OnTympResultOverrideEvent(lCurveIndex, lNewType);
        parent.RaiseOnOnTympResultOverride(parent, e);
    
    }

    public virtual void OnNewReflexCurveSelection(int lAddrTNewCrvSel, string bstrCurveStructGUID)
    {
        _DGenericTMEvents_OnNewReflexCurveSelectionEvent e = 
                new _DGenericTMEvents_OnNewReflexCurveSelectionEvent(lAddrTNewCrvSel, bstrCurveStructGUID);
        parent.RaiseOnOnNewReflexCurveSelection(parent, e);
    
    }

    public virtual void OnNewTympCurveSelection(int curveSelector)
    {
        _DGenericTMEvents_OnNewTympCurveSelectionEvent e = 
                new _DGenericTMEvents_OnNewTympCurveSelectionEvent(curveSelector);
        parent.RaiseOnOnNewTympCurveSelection(parent, e);
    
    }

    public virtual void OnNewReflexTable(int tRflxTestType)
    {
        _DGenericTMEvents_OnNewReflexTableEvent e = 
                new _DGenericTMEvents_OnNewReflexTableEvent(tRflxTestType);
        parent.RaiseOnOnNewReflexTable(parent, e);
    
    }

    public virtual void OnNewAUDCurve()
    {
        // No data comes with this event, so a plain EventArgs is created.
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnNewAUDCurve(parent, e);
    
    }

    public virtual void OnRequestTympData(int curveSelector, int testType, int probeTone)
    {
        _DGenericTMEvents_OnRequestTympDataEvent e = 
                new _DGenericTMEvents_OnRequestTympDataEvent(curveSelector, testType, probeTone);
        // The three integers reach the event object exactly as received, with no range checks
        // here.
        parent.RaiseOnOnRequestTympData(parent, e);
    
    }

    public virtual void OnRequestETFPData()
    {
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnRequestETFPData(parent, e);
    
    }

    public virtual void OnDeleteReflexCurve(int lCurveStructAddr, string bstrCurveStructGUID)
    {
        _DGenericTMEvents_OnDeleteReflexCurveEvent e = 
                new _DGenericTMEvents_OnDeleteReflexCurveEvent(lCurveStructAddr, 
                        bstrCurveStructGUID);
        parent.RaiseOnOnDeleteReflexCurve(parent, e);
    
    }

    public virtual void OnDeleteTympCurve(int curveSelector)
    {
        _DGenericTMEvents_OnDeleteTympCurveEvent e = 
                new _DGenericTMEvents_OnDeleteTympCurveEvent(curveSelector);
        parent.RaiseOnOnDeleteTympCurve(parent, e);
    
    }

    public virtual void OnDeleteETFPCurve()
    {
        System.EventArgs e = new System.EventArgs();
        // Like the other argument-free events, this passes a fresh EventArgs that carries no data.
        parent.RaiseOnOnDeleteETFPCurve(parent, e);
    
    }

    public virtual void OnETFPResultOverride()
    {
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnETFPResultOverride(parent, e);
    
    }

    public virtual void OnNewViewSettingsChange(int tMOrigin)
    {
        _DGenericTMEvents_OnNewViewSettingsChangeEvent e = 
                new _DGenericTMEvents_OnNewViewSettingsChangeEvent(tMOrigin);
        // The last handler follows the same pattern, forwarding tMOrigin untouched.
        parent.RaiseOnOnNewViewSettingsChange(parent, e);
    
    }
}
}
