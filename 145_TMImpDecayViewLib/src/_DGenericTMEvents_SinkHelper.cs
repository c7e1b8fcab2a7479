/*
 * Receives the callbacks of the _DGenericTMEvents interface and hands each one to a matching
 * delegate field. Every interface method checks its own delegate field and calls it with the same
 * arguments, in the same order; when the field is null the call does nothing. Code in the same
 * assembly creates the helper, and other code sets the public delegate fields. The fields start
 * out null, so a method does nothing until its field is set.
 */
namespace TMImpDecayViewLib
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;

    /// <summary>
    /// ClassInterfaceType.None means COM gets no class interface for this class, so COM callers see
    /// it only through the interfaces it implements. FHidden marks the type as hidden in the type
    /// library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DGenericTMEvents_SinkHelper : _DGenericTMEvents
    {
        /// <summary>
        /// There is one delegate field for each of the thirteen event methods. The fields are
        /// public so other code can set them directly. A field left null turns its event into a
        /// no-op. A combined delegate calls every handler it holds, in order.
        /// </summary>
        public _DGenericTMEvents_OnReflexDetectedOverrideEventHandler m_OnReflexDetectedOverrideDelegate;
        public _DGenericTMEvents_OnTympResultOverrideEventHandler m_OnTympResultOverrideDelegate;
        public _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler m_OnNewReflexCurveSelectionDelegate;
        public _DGenericTMEvents_OnNewTympCurveSelectionEventHandler m_OnNewTympCurveSelectionDelegate;
        public _DGenericTMEvents_OnNewReflexTableEventHandler m_OnNewReflexTableDelegate;
        public _DGenericTMEvents_OnNewAUDCurveEventHandler m_OnNewAUDCurveDelegate;
        public _DGenericTMEvents_OnRequestTympDataEventHandler m_OnRequestTympDataDelegate;
        public _DGenericTMEvents_OnRequestETFPDataEventHandler m_OnRequestETFPDataDelegate;
        public _DGenericTMEvents_OnDeleteReflexCurveEventHandler m_OnDeleteReflexCurveDelegate;
        public _DGenericTMEvents_OnDeleteTympCurveEventHandler m_OnDeleteTympCurveDelegate;
        public _DGenericTMEvents_OnDeleteETFPCurveEventHandler m_OnDeleteETFPCurveDelegate;
        public _DGenericTMEvents_OnETFPResultOverrideEventHandler m_OnETFPResultOverrideDelegate;
        public _DGenericTMEvents_OnNewViewSettingsChangeEventHandler m_OnNewViewSettingsChangeDelegate;
        /// <summary>
        /// Holds an integer that starts at zero. Nothing in this class reads it or changes it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Every event method follows this pattern: read the field, skip the call if the field is
        /// null, and otherwise pass the arguments through unchanged. A handler's return or
        /// exception goes straight back to whoever called the event.
        /// </summary>
        public void OnReflexDetectedOverride(int a, string b)
        {
            if (this.m_OnReflexDetectedOverrideDelegate != null)
            {
                this.m_OnReflexDetectedOverrideDelegate(a, b);
            }
        }

        public void OnTympResultOverride(int a, int b)
        {
            if (this.m_OnTympResultOverrideDelegate != null)
            {
                this.m_OnTympResultOverrideDelegate(a, b);
            }
        }

        public void OnNewReflexCurveSelection(int a, string b)
        {
            if (this.m_OnNewReflexCurveSelectionDelegate != null)
            {
                this.m_OnNewReflexCurveSelectionDelegate(a, b);
            }
        }

        public void OnNewTympCurveSelection(int a)
        {
            if (this.m_OnNewTympCurveSelectionDelegate != null)
            {
                this.m_OnNewTympCurveSelectionDelegate(a);
            }
        }

        public void OnNewReflexTable(int a)
        {
            if (this.m_OnNewReflexTableDelegate != null)
            {
                this.m_OnNewReflexTableDelegate(a);
            }
        }

        /// <summary>
        /// Events with no parameters, like this one, carry only the fact that they happened, so the
        /// handler gets no data.
        /// </summary>
        public void OnNewAUDCurve()
        {
            if (this.m_OnNewAUDCurveDelegate != null)
            {
                this.m_OnNewAUDCurveDelegate();
            }
        }

        /// <summary>
        /// All three integers reach the handler unchanged and in the order received.
        /// </summary>
        public void OnRequestTympData(int a, int b, int c)
        {
            if (this.m_OnRequestTympDataDelegate != null)
            {
                this.m_OnRequestTympDataDelegate(a, b, c);
            }
        }

        public void OnRequestETFPData()
        {
            if (this.m_OnRequestETFPDataDelegate != null)
            {
                this.m_OnRequestETFPDataDelegate();
            }
        }

        public void OnDeleteReflexCurve(int a, string b)
        {
            if (this.m_OnDeleteReflexCurveDelegate != null)
            {
                this.m_OnDeleteReflexCurveDelegate(a, b);
            }
        }

        public void OnDeleteTympCurve(int a)
        {
            if (this.m_OnDeleteTympCurveDelegate != null)
            {
                this.m_OnDeleteTympCurveDelegate(a);
            }
        }

        public void OnDeleteETFPCurve()
        {
            if (this.m_OnDeleteETFPCurveDelegate != null)
            {
                this.m_OnDeleteETFPCurveDelegate();
            }
        }

        public void OnETFPResultOverride()
        {
            if (this.m_OnETFPResultOverrideDelegate != null)
            {
                this.m_OnETFPResultOverrideDelegate();
            }
        }

        public void OnNewViewSettingsChange(int a)
        {
            if (this.m_OnNewViewSettingsChangeDelegate != null)
            {
                this.m_OnNewViewSettingsChangeDelegate(a);
            }
        }

        /// <summary>
        /// Being internal, the constructor can only be called from this assembly. The explicit zero
        /// and null assignments match the values C# gives fields by default. A new sink therefore
        /// has no handlers, and all thirteen methods do nothing until someone assigns their fields.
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
            return;
        }
    }
}
