/*
 * Turns adding and removing handlers on the ClientCmd and Stop events into advise and unadvise
 * calls on the event source's connection point. The connection point is looked up on the first
 * add. Every add creates a new sink helper and keeps it in a list together with its cookie. A
 * remove unadvises the first sink whose delegate equals the handler, and Dispose unadvises every
 * sink still in the list.
 */
namespace SolroFen
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Connects the .NET events of _IIMCServerCtrlEvents_Event to the server's connection point:
    /// each handler gets its own sink, advised when added and unadvised when removed.
    /// </summary>
    internal sealed class _IIMCServerCtrlEvents_EventProvider : _IIMCServerCtrlEvents_Event, IDisposable
    {
        /// <summary>
        /// The cast throws InvalidCastException at construction when the source is not a connection
        /// point container.
        /// </summary>
        private readonly IConnectionPointContainer m_ConnectionPointContainer;
        private readonly ArrayList m_aEventSinkHelpers = new ArrayList();
        /// <summary>
        /// Null until the first handler is added; Dispose returns early while it is still null.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        public _IIMCServerCtrlEvents_EventProvider(object pUnkEventSource)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)pUnkEventSource;
        }

        private void Init()
        {
            Guid eventsGuid = typeof(_IIMCServerCtrlEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out m_ConnectionPoint);
        }

        private _IIMCServerCtrlEvents_SinkHelper Advise()
        {
            if (m_ConnectionPoint == null)
                Init();
            var sink = new _IIMCServerCtrlEvents_SinkHelper();
            int cookie;
            // The cookie is the only key Unadvise accepts, so it is stored on the sink.
            m_ConnectionPoint.Advise(sink, out cookie);
            sink.m_dwCookie = cookie;
            m_aEventSinkHelpers.Add(sink);
            return sink;
        }

        private void Unadvise(Predicate<_IIMCServerCtrlEvents_SinkHelper> match)
        {
            lock (this)
            {
                foreach (_IIMCServerCtrlEvents_SinkHelper sink in m_aEventSinkHelpers)
                {
                    if (match(sink))
                    {
                        // Returning right after Remove matters, because continuing the foreach
                        // over the changed ArrayList would throw. Adding one handler twice makes
                        // two sinks, and each remove drops only one of them.
                        m_aEventSinkHelpers.Remove(sink);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        return;
                    }
                }
            }
        }

        public event _IIMCServerCtrlEvents_ClientCmdEventHandler ClientCmd
        {
            add { lock (this) { Advise().m_ClientCmdDelegate = value; } }
            remove { Unadvise(sink => sink.m_ClientCmdDelegate != null && sink.m_ClientCmdDelegate.Equals(value)); }
        }

        public event _IIMCServerCtrlEvents_StopEventHandler Stop
        {
            add { lock (this) { Advise().m_StopDelegate = value; } }
            remove { Unadvise(sink => sink.m_StopDelegate != null && sink.m_StopDelegate.Equals(value)); }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                foreach (_IIMCServerCtrlEvents_SinkHelper sink in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                m_aEventSinkHelpers.Clear();
            }
        }
    }
}
