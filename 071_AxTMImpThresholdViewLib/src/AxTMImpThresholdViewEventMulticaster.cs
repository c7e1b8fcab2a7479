/*
 * Receives callbacks through the _DGenericTMEvents interface and turns each one into an event
 * raised on the owning AxTMImpThresholdView. Each callback copies its arguments unchanged into the
 * matching _DGenericTMEvents_*Event object, or into a fresh empty System.EventArgs when it has no
 * arguments. It then hands that object to the parent's RaiseOnOn... method. The parent reference
 * set in the constructor is the only state. ClassInterface None stops a class interface from being
 * generated, so COM sees this class only through the interfaces it implements.
 */
namespace AxTMImpThresholdViewLib
{

using TMImpThresholdViewLib;
using System;
using System.Runtime.InteropServices;
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for AxTMImpThresholdViewEventMulticaster.
///</summary>
[ClassInterface(ClassInterfaceType.None)]
public class AxTMImpThresholdViewEventMulticaster : _DGenericTMEvents
{
    
    // Reference to the parent AxControl
    private AxTMImpThresholdView parent;

	// Constructor, sets parent reference
	public AxTMImpThresholdViewEventMulticaster(AxTMImpThresholdView parent)
	{
        // The parent is not checked for null, so a null parent makes the first callback throw
        // NullReferenceException.
        this.parent = parent;
	}

	/// <summary>
	/// Every callback is virtual, so a subclass can change how one event is forwarded without
	/// touching the others.
	/// </summary>
	public virtual void OnReflexDetectedOverride(int lAddrTNewCrvSel, string bstrCurveStructGUID)
	{
        _DGenericTMEvents_OnReflexDetectedOverrideEvent e = new _DGenericTMEvents_OnReflexDetectedOverrideEvent(lAddrTNewCrvSel, bstrCurveStructGUID);
        // The parent is passed as sender, not this multicaster, so subscribers see the control
        // wrapper.
        parent.RaiseOnOnReflexDetectedOverride(parent, e);
	}

	public virtual void OnTympResultOverride(int lCurveIndex, int lNewType)
	{
        _DGenericTMEvents_OnTympResultOverrideEvent e = new _DGenericTMEvents_OnTympResultOverrideEvent(lCurveIndex, lNewType);
        parent.RaiseOnOnTympResultOverride(parent, e);
	}

	public virtual void OnNewReflexCurveSelection(int lAddrTNewCrvSel, string bstrCurveStructGUID)
	{
        _DGenericTMEvents_OnNewReflexCurveSelectionEvent e = new _DGenericTMEvents_OnNewReflexCurveSelectionEvent(lAddrTNewCrvSel, bstrCurveStructGUID);
        parent.RaiseOnOnNewReflexCurveSelection(parent, e);
	}

	public virtual void OnNewTympCurveSelection(int curveSelector)
	{
        _DGenericTMEvents_OnNewTympCurveSelectionEvent e = new _DGenericTMEvents_OnNewTympCurveSelectionEvent(curveSelector);
        parent.RaiseOnOnNewTympCurveSelection(parent, e);
	}

	public virtual void OnNewReflexTable(int tRflxTestType)
	{
        _DGenericTMEvents_OnNewReflexTableEvent e = new _DGenericTMEvents_OnNewReflexTableEvent(tRflxTestType);
        parent.RaiseOnOnNewReflexTable(parent, e);
	}

	public virtual void OnNewAUDCurve()
	{
        // Callbacks with no arguments raise with a new empty EventArgs instead of a dedicated
        // argument type.
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnNewAUDCurve(parent, e);
	}

	/// <summary>
	/// All three values are passed through in the order received, with no range checks.
	/// </summary>
	public virtual void OnRequestTympData(int curveSelector, int testType, int probeTone)
	{
        _DGenericTMEvents_OnRequestTympDataEvent e = new _DGenericTMEvents_OnRequestTympDataEvent(curveSelector, testType, probeTone);
        parent.RaiseOnOnRequestTympData(parent, e);
	}

	public virtual void OnRequestETFPData()
	{
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnRequestETFPData(parent, e);
	}

	/// <summary>
	/// The address and GUID are forwarded exactly as given, with no lookup or validation here.
	/// </summary>
	public virtual void OnDeleteReflexCurve(int lCurveStructAddr, string bstrCurveStructGUID)
	{
        _DGenericTMEvents_OnDeleteReflexCurveEvent e = new _DGenericTMEvents_OnDeleteReflexCurveEvent(lCurveStructAddr, bstrCurveStructGUID);
        parent.RaiseOnOnDeleteReflexCurve(parent, e);
	}

	public virtual void OnDeleteTympCurve(int curveSelector)
	{
        _DGenericTMEvents_OnDeleteTympCurveEvent e = new _DGenericTMEvents_OnDeleteTympCurveEvent(curveSelector);
        parent.RaiseOnOnDeleteTympCurve(parent, e);
	}

	public virtual void OnDeleteETFPCurve()
	{
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnDeleteETFPCurve(parent, e);
	}

	public virtual void OnETFPResultOverride()
	{
        System.EventArgs e = new System.EventArgs();
        parent.RaiseOnOnETFPResultOverride(parent, e);
	}

	/// <summary>
	/// tMOrigin is copied into the argument object as a plain int, unchecked.
	/// </summary>
	public virtual void OnNewViewSettingsChange(int tMOrigin)
	{
        _DGenericTMEvents_OnNewViewSettingsChangeEvent e = new _DGenericTMEvents_OnNewViewSettingsChangeEvent(tMOrigin);
        parent.RaiseOnOnNewViewSettingsChange(parent, e);
	}
}

}
