/*
 * Runs registered cleanup handlers when the application domain unloads or the process exits. The
 * static constructor creates the one instance, whose constructor subscribes SingletonDomainUnload
 * to both events, and AddHandler pushes handlers onto the stack under a shared lock.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Security;
using System.Collections;
using System.Runtime.Remoting;
using System.Threading;

namespace SingletonDomainHelper
{
    sealed class ModuleUninitializer : Stack
    {
        static object @lock = new object ();
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can run inside a constrained region at
                // unload.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            EventHandler domainUnload
                = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload
                += domainUnload;
            AppDomain.CurrentDomain.ProcessExit
                += domainUnload;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // A Stack enumerates from the top, so handlers run in reverse order of
                // registration; one that throws stops the rest.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                // The lock is released even when a handler throws, and it keeps registration from
                // interleaving with the unload run.
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }
    }
}
