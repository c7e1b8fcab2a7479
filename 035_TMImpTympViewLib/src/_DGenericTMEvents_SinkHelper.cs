/*
 * Receives the calls of the _DGenericTMEvents interface and hands each one to a delegate stored in
 * a public field of the same sink object. Each of the thirteen interface methods checks its own
 * field and, when it holds a delegate, invokes it with the arguments unchanged. When the field is
 * null, the call returns without effect. The fields start out null, so code in the same assembly
 * that creates the sink must assign the delegates it wants before events arrive, or those events
 * are lost. m_dwCookie is a public int that the class itself only ever sets to zero.
 */
using System.Runtime.InteropServices;

namespace TMImpTympViewLib
{
    // The event handler delegates are declared once, in _DGenericTMEvents.cs, with the parameter names of the event interface.

    #region Event sinks
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DGenericTMEvents_SinkHelper : _DGenericTMEvents
    {
        /// <summary>
        /// There is one public delegate field per interface method. Because the fields are public,
        /// the owner can assign, combine or clear them at any time. A combined (multicast) delegate
        /// makes the matching method invoke every handler in order.
        /// </summary>
        public _DGenericTMEvents_OnReflexDetectedOverrideEventHandler
          m_OnReflexDetectedOverrideDelegate;
        public _DGenericTMEvents_OnTympResultOverrideEventHandler
          m_OnTympResultOverrideDelegate;
        public _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler
          m_OnNewReflexCurveSelectionDelegate;
        public _DGenericTMEvents_OnNewTympCurveSelectionEventHandler
          m_OnNewTympCurveSelectionDelegate;
        public _DGenericTMEvents_OnNewReflexTableEventHandler
          m_OnNewReflexTableDelegate;
        public _DGenericTMEvents_OnNewAUDCurveEventHandler
          m_OnNewAUDCurveDelegate;
        public _DGenericTMEvents_OnRequestTympDataEventHandler
          m_OnRequestTympDataDelegate;
        public _DGenericTMEvents_OnRequestETFPDataEventHandler
          m_OnRequestETFPDataDelegate;
        public _DGenericTMEvents_OnDeleteReflexCurveEventHandler
          m_OnDeleteReflexCurveDelegate;
        public _DGenericTMEvents_OnDeleteTympCurveEventHandler
          m_OnDeleteTympCurveDelegate;
        public _DGenericTMEvents_OnDeleteETFPCurveEventHandler
          m_OnDeleteETFPCurveDelegate;
        public _DGenericTMEvents_OnETFPResultOverrideEventHandler
          m_OnETFPResultOverrideDelegate;
        public _DGenericTMEvents_OnNewViewSettingsChangeEventHandler
          m_OnNewViewSettingsChangeDelegate;

        /// <summary>
        /// Starts at 0 in the constructor. No method of this class reads or changes it afterwards,
        /// so its value is whatever the holder of the sink stores.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Passes Hertz and Results through as received. An exception thrown by the handler is not
        /// caught here and propagates back to the caller of the interface method.
        /// </summary>
        public void OnReflexDetectedOverride(int Hertz, string Results)
        {
            if (this.m_OnReflexDetectedOverrideDelegate != null) 
            {
                this.m_OnReflexDetectedOverrideDelegate(Hertz, Results);
                return;
            }
        }

        public void OnTympResultOverride(int Channel, int ActionID)
        {
            if (this.m_OnTympResultOverrideDelegate != null) 
            {
                this.m_OnTympResultOverrideDelegate(Channel, ActionID);
                return;
            }
        }

        public void OnNewReflexCurveSelection(int Channel, string ReflexData)
        {
            if (this.m_OnNewReflexCurveSelectionDelegate != null) 
            {
                this.m_OnNewReflexCurveSelectionDelegate(Channel, ReflexData);
                return;
            }
        }

        /// <summary>
        /// Example: OnNewTympCurveSelection(2) with a handler assigned calls that handler with 2.
        /// With the field null, the call does nothing and reports no error.
        /// </summary>
        public void OnNewTympCurveSelection(int Channel)
        {
            if (this.m_OnNewTympCurveSelectionDelegate != null) 
            {
                this.m_OnNewTympCurveSelectionDelegate(Channel);
                return;
            }
        }

        public void OnNewReflexTable(int packageIndex)
        {
            if (this.m_OnNewReflexTableDelegate != null) 
            {
                this.m_OnNewReflexTableDelegate(packageIndex);
                return;
            }
        }

        public void OnNewAUDCurve()
        {
            if (this.m_OnNewAUDCurveDelegate != null) 
            {
                this.m_OnNewAUDCurveDelegate();
                return;
            }
        }

        /// <summary>
        /// The three ints reach the handler in the same order, so a call of (1, 0, 5) arrives as
        /// Channel = 1, Type = 0, Comp = 5.
        /// </summary>
        public void OnRequestTympData(int Channel, int Type, int Comp)
        {
            if (this.m_OnRequestTympDataDelegate != null) 
            {
                this.m_OnRequestTympDataDelegate(Channel, Type, Comp);
                return;
            }
        }

        /// <summary>
        /// Methods with no parameters, such as this one, only signal the event; the handler
        /// receives no data from the call.
        /// </summary>
        public void OnRequestETFPData()
        {
            if (this.m_OnRequestETFPDataDelegate != null) 
            {
                this.m_OnRequestETFPDataDelegate();
                return;
            }
        }

        public void OnDeleteReflexCurve(int Channel, string CurveInfo)
        {
            if (this.m_OnDeleteReflexCurveDelegate != null) 
            {
                this.m_OnDeleteReflexCurveDelegate(Channel, CurveInfo);
                return;
            }
        }

        public void OnDeleteTympCurve(int Channel)
        {
            if (this.m_OnDeleteTympCurveDelegate != null) 
            {
                this.m_OnDeleteTympCurveDelegate(Channel);
                return;
            }
        }

        public void OnDeleteETFPCurve()
        {
            if (this.m_OnDeleteETFPCurveDelegate != null) 
            {
                this.m_OnDeleteETFPCurveDelegate();
                return;
            }
        }

        public void OnETFPResultOverride()
        {
            if (this.m_OnETFPResultOverrideDelegate != null) 
            {
                this.m_OnETFPResultOverrideDelegate();
                return;
            }
        }

        public void OnNewViewSettingsChange(int Num)
        {
            if (this.m_OnNewViewSettingsChangeDelegate != null) 
            {
                this.m_OnNewViewSettingsChangeDelegate(Num);
                return;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can construct a sink. The explicit assignments
        /// repeat the default values C# already gives these fields, leaving no handler attached and
        /// the cookie at zero.
        /// </summary>
        internal _DGenericTMEvents_SinkHelper()
        {
            this.m_dwCookie = 0;

            this.m_OnReflexDetectedOverrideDelegate = null;
            this.m_OnTympResultOverrideDelegate = null;
            this.m_OnNewReflexCurveSelectionDelegate = null;
            this.m_OnNewTympCurveSelectionDelegate = null;
            this.m_OnNewReflexTableDelegate = null;
            this.m_OnNewAUDCurveDelegate = null;
            this.m_OnRequestTympDataDelegate = null;
            this.m_OnRequestETFPDataDelegate = null;
            this.m_OnDeleteReflexCurveDelegate = null;
            this.m_OnDeleteTympCurveDelegate = null;
            this.m_OnDeleteETFPCurveDelegate = null;
            this.m_OnETFPResultOverrideDelegate = null;
            this.m_OnNewViewSettingsChangeDelegate = null;
        }

    }
    #endregion // Event sinks
}
