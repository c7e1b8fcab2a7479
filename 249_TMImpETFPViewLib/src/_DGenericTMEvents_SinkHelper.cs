/*
 * Forwards calls on the _DGenericTMEvents interface to .NET delegates. Each interface method reads
 * its matching delegate field and, when that field is non-null, invokes it with the same
 * arguments. When the field is null, the call is dropped silently. The helper keeps no other state
 * besides those fields and an integer cookie, so its behaviour depends only on which delegate
 * fields callers have filled in.
 */
namespace TMImpETFPViewLib
{
    /// <summary>
    /// ClassInterfaceType.None stops COM interop from generating a class interface, so COM clients
    /// reach this object only through the interfaces it implements, here _DGenericTMEvents.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _DGenericTMEvents_SinkHelper : _DGenericTMEvents
    {
        /// <summary>
        /// One public delegate field per interface method. Assigning a field with = replaces every
        /// handler already stored there, while += and -= combine or remove handlers. A field left
        /// null makes its method do nothing.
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
        /// Starts at zero in the constructor and is never read or changed anywhere in this class.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Passes both arguments unchanged to every handler held in
        /// m_OnReflexDetectedOverrideDelegate.
        /// </summary>
        public void OnReflexDetectedOverride(int a, string b)
        {
            _DGenericTMEvents_OnReflexDetectedOverrideEventHandler onReflexDetectedOverrideEventHandler;
            // The field is copied into a local before the null test, so a handler that another
            // thread removes between the test and the call cannot cause a null dereference,
            // because the local still holds the earlier delegate.
            if ((onReflexDetectedOverrideEventHandler = this.m_OnReflexDetectedOverrideDelegate) == null)
            {
            }
            else
            {
                // A multicast delegate runs its handlers in the order they were added. If a
                // handler throws, the later handlers are skipped and the exception propagates out
                // of this method to its caller.
                onReflexDetectedOverrideEventHandler.Invoke(a, b);
            }
        }

        /// <summary>
        /// Uses the same copy, test and invoke pattern as the method above. Every other method in
        /// this class repeats it and differs only in which field it reads and which arguments it
        /// passes on.
        /// </summary>
        public void OnTympResultOverride(int a, int b)
        {
            _DGenericTMEvents_OnTympResultOverrideEventHandler onTympResultOverrideEventHandler;
            if ((onTympResultOverrideEventHandler = this.m_OnTympResultOverrideDelegate) == null)
            {
            }
            else
            {
                onTympResultOverrideEventHandler.Invoke(a, b);
            }
        }

        public void OnNewReflexCurveSelection(int a, string b)
        {
            _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler onNewReflexCurveSelectionEventHandler;
            if ((onNewReflexCurveSelectionEventHandler = this.m_OnNewReflexCurveSelectionDelegate) == null)
            {
            }
            else
            {
                onNewReflexCurveSelectionEventHandler.Invoke(a, b);
            }
        }

        public void OnNewTympCurveSelection(int a)
        {
            _DGenericTMEvents_OnNewTympCurveSelectionEventHandler onNewTympCurveSelectionEventHandler;
            if ((onNewTympCurveSelectionEventHandler = this.m_OnNewTympCurveSelectionDelegate) == null)
            {
            }
            else
            {
                onNewTympCurveSelectionEventHandler.Invoke(a);
            }
        }

        public void OnNewReflexTable(int a)
        {
            _DGenericTMEvents_OnNewReflexTableEventHandler onNewReflexTableEventHandler;
            if ((onNewReflexTableEventHandler = this.m_OnNewReflexTableDelegate) == null)
            {
            }
            else
            {
                onNewReflexTableEventHandler.Invoke(a);
            }
        }

        /// <summary>
        /// Takes no arguments, so the handler only learns that the call happened.
        /// </summary>
        public void OnNewAUDCurve()
        {
            _DGenericTMEvents_OnNewAUDCurveEventHandler onNewAUDCurveEventHandler;
            if ((onNewAUDCurveEventHandler = this.m_OnNewAUDCurveDelegate) == null)
            {
            }
            else
            {
                onNewAUDCurveEventHandler.Invoke();
            }
        }

        /// <summary>
        /// Forwards three integers in their original order, a then b then c, so each handler must
        /// accept them in that same order.
        /// </summary>
        public void OnRequestTympData(int a, int b, int c)
        {
            _DGenericTMEvents_OnRequestTympDataEventHandler onRequestTympDataEventHandler;
            if ((onRequestTympDataEventHandler = this.m_OnRequestTympDataDelegate) == null)
            {
            }
            else
            {
                onRequestTympDataEventHandler.Invoke(a, b, c);
            }
        }

        public void OnRequestETFPData()
        {
            _DGenericTMEvents_OnRequestETFPDataEventHandler onRequestETFPDataEventHandler;
            if ((onRequestETFPDataEventHandler = this.m_OnRequestETFPDataDelegate) == null)
            {
            }
            else
            {
                onRequestETFPDataEventHandler.Invoke();
            }
        }

        public void OnDeleteReflexCurve(int a, string b)
        {
            _DGenericTMEvents_OnDeleteReflexCurveEventHandler onDeleteReflexCurveEventHandler;
            if ((onDeleteReflexCurveEventHandler = this.m_OnDeleteReflexCurveDelegate) == null)
            {
            }
            else
            {
                onDeleteReflexCurveEventHandler.Invoke(a, b);
            }
        }

        public void OnDeleteTympCurve(int a)
        {
            _DGenericTMEvents_OnDeleteTympCurveEventHandler onDeleteTympCurveEventHandler;
            if ((onDeleteTympCurveEventHandler = this.m_OnDeleteTympCurveDelegate) == null)
            {
            }
            else
            {
                onDeleteTympCurveEventHandler.Invoke(a);
            }
        }

        public void OnDeleteETFPCurve()
        {
            _DGenericTMEvents_OnDeleteETFPCurveEventHandler onDeleteETFPCurveEventHandler;
            if ((onDeleteETFPCurveEventHandler = this.m_OnDeleteETFPCurveDelegate) == null)
            {
            }
            else
            {
                onDeleteETFPCurveEventHandler.Invoke();
            }
        }

        /// <summary>
        /// Takes no arguments, unlike OnTympResultOverride, so a handler here receives no values
        /// with the call.
        /// </summary>
        public void OnETFPResultOverride()
        {
            _DGenericTMEvents_OnETFPResultOverrideEventHandler onETFPResultOverrideEventHandler;
            if ((onETFPResultOverrideEventHandler = this.m_OnETFPResultOverrideDelegate) == null)
            {
            }
            else
            {
                onETFPResultOverrideEventHandler.Invoke();
            }
        }

        /// <summary>
        /// This is the last forwarding method, and its single integer is passed through unchanged.
        /// </summary>
        public void OnNewViewSettingsChange(int a)
        {
            _DGenericTMEvents_OnNewViewSettingsChangeEventHandler onNewViewSettingsChangeEventHandler;
            if ((onNewViewSettingsChangeEventHandler = this.m_OnNewViewSettingsChangeDelegate) == null)
            {
            }
            else
            {
                onNewViewSettingsChangeEventHandler.Invoke(a);
            }
        }

        /// <summary>
        /// Being internal, the constructor can be called only from code in this assembly.
        /// </summary>
        internal _DGenericTMEvents_SinkHelper()
        {
            // After construction the cookie is zero and every delegate field is null, so each
            // incoming call is ignored until a handler is assigned to its field.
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
}
