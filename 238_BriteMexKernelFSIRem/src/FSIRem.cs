using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;

namespace BriteMex.Kernel.FSIRem
{
    /// <summary>
    /// The GalreRel interface exposed to the FSI test interface
    /// This allows the testbed to fake up REM data to test the
    /// masker design.
    /// </summary>
    public class FSIRem : MarshalByRefObject
    {
        /// <summary>
        /// Synchronization object
        /// </summary>
        private System.ComponentModel.ISynchronizeInvoke SyncObject = null;

        /// <summary>
        /// Reference to service interface
        /// </summary>
        BriteMex.Kernel.Logic.Service.ServiceInterface service;

        /// <summary>
        /// Reference to the PluginRem service interface
        /// </summary>
        private BriteMex.Plugin.Rem.Logic.ServiceInterface.RemServiceInterface rsi = null;

        /// <summary>
        /// Initializes a new instance of the FSIRem class
        /// </summary>
        public FSIRem()
        {
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // attach to suite services
            service = BriteMex.Kernel.Logic.Service.ServiceInterface.Instance;
            // Without the service there is no SyncObject and no plugin list, so construction
            // cannot go on.
            if (service == null)
            {
                throw new RemotingException("FSIRem says: Unable to connect to ZalriVio's ServiceInterface");
            }

            // get reference to synchronization object (GUI Thread)
            SyncObject = service.SyncObject;

            // Every plugin is scanned; if more than one matches, the last one that yields a
            // RemServiceInterface wins.
            foreach (BriteMex.Kernel.Data.Types.Plugin plugin in service.Plugins)
            {
                try
                {
                    // Plugins are matched by full type name, so the Rem plugin assembly does not
                    // have to be referenced just to test its type.
                    if (plugin.TypeName != "BriteMex.Plugin.Rem.RemPlugin")
                    {
                        continue;
                    }

                    // get direct reference to Rem plugin
                    // and to its ServiceImterface
                    BriteMex.Plugin.IPluginEx pex = plugin.Instance as BriteMex.Plugin.IPluginEx;
                    if (pex == null)
                    {
                        continue;
                    }

                    // If the service is not a RemServiceInterface, rsi is set to null by this line
                    // and stays null unless a later plugin sets it.
                    rsi = pex.service as BriteMex.Plugin.Rem.Logic.ServiceInterface.RemServiceInterface;
                }
                catch (Exception x)
                {
                    // An exception while inspecting one plugin is logged and the scan goes on with
                    // the next plugin.
                    BriteMex.Diagnostics.OdsTrace.Instance.TraceException(x);
                }
            }

            // Every property and player call goes through rsi, so construction fails here rather
            // than failing later on the first remote call.
            if (rsi == null)
            {
                throw new RemotingException("Unable to get Rem service interface");
            }

            this.dd();

        } // ctor


        /// <summary>
        /// Prevent object being cleaned by .NET Remoting.
        /// </summary>
        /// <returns>the lease</returns>
        public override Object InitializeLifetimeService()
        {
            // Remoting asks for the lease once, in the Initial state, before the object is first
            // marshalled; an initial lease time of zero gives the lease an infinite lifetime, so
            // the server object is not disconnected while the test harness holds its proxy.
            ILease lease = (ILease)base.InitializeLifetimeService();

            // The lease properties can only be changed while the lease is still Initial; once it
            // is active, setting them would throw, so the check is required.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;
            }

            return lease;
        }


        /// <summary>
        /// The ear selected for measurement
        /// </summary>
        public int Ear
        {
            get
            {
                IntRetDelegate irets = delegate()
                {
                    // The ear selection is returned as the numeric value of its enum.
                    return (int)rsi.RuntimeState.MeasurementEarSelection;
                };

                // The Rem plugin's state belongs to the user-interface thread; remoting calls
                // arrive on other threads and are marshalled over with a blocking Invoke, so the
                // caller waits for the result and any exception it raises.
                if (this.SyncObject.InvokeRequired)
                {
                    return (int)SyncObject.Invoke(irets, new object[0]);
                }
                else
                {
                    return irets();
                }
            }

            set
            {
                IntParamDelegate ipd = delegate(int n1)
                {
                    // The int is cast straight to EarStates with no range check, so any number the
                    // client sends is passed on to the Rem plugin.
                    rsi.RuntimeState.SelectMeasurementEar((BriteMex.Plugin.EarStates)n1);
                };

                if (this.SyncObject.InvokeRequired)
                {
                    SyncObject.Invoke(ipd, new object[] { value });
                }
                else
                {
                    ipd(value);
                }
            }
        } // Ear


        /// <summary>
        /// Repeat playing
        /// </summary>
        public bool Loop
        {
            get
            {
                BoolRetDelegate brd = delegate()
                {
                    return rsi.PlayerControl.RepeatPlaying;
                };

                if (this.SyncObject.InvokeRequired)
                {
                    return (bool)SyncObject.Invoke(brd, new object[0]);
                }
                else
                {
                    return brd();
                }
            }

            set
            {
                BoolParamDelegate bpd = delegate(bool b1)
                {
                    rsi.PlayerControl.RepeatPlaying = b1;
                };

                if (this.SyncObject.InvokeRequired)
                {
                    SyncObject.Invoke(bpd, new object[] { value });
                }
                else
                {
                    bpd(value);
                }
            }
        } // Loop


        /// <summary>
        /// The (currently being) playing file 
        /// </summary>
        public string File
        {
            get
            {
                StringRetDelegate sfd = delegate()
                {
                    // This getter returns the empty string whatever is playing; Invoke is still
                    // used, so the call has the same threading as the other properties.
                    return "";
                };

                if (this.SyncObject.InvokeRequired)
                {
                    return (string)SyncObject.Invoke(sfd, new object[0]);
                }
                else
                {
                    return sfd();
                }
            }

            set
            {
                StringParamDelegate ssd = delegate(string s1)
                {
                    // The value given is ignored.
                    return;
                };

                if (this.SyncObject.InvokeRequired)
                {
                    SyncObject.Invoke(ssd, new object[] { value });
                }
                else
                {
                    ssd(value);
                }
            }
        } // File


        /// <summary>
        /// The playback level
        /// </summary>
        public int Level
        {
            get
            {
                IntRetDelegate irets = delegate()
                {
                    // This getter returns 0 whatever the level is.
                    return 0;
                };

                if (this.SyncObject.InvokeRequired)
                {
                    return (int)SyncObject.Invoke(irets, new object[0]);
                }
                else
                {
                    return irets();
                }
            }

            set
            {
                IntParamDelegate ipd = delegate(int n1)
                {
                    // The value given is ignored.
                    return;
                };

                if (this.SyncObject.InvokeRequired)
                {
                    SyncObject.Invoke(ipd, new object[] { value });
                }
                else
                {
                    ipd(value);
                }
            }
        } // Level


        /// <summary>
        /// the playback state
        /// 
        /// 0 - Stopped
        /// 1 - Playing
        /// 2 - Paused
        /// 3 - Ready
        /// 4 - Last
        /// </summary>
        public int playState
        {
            get
            {
                IntRetDelegate irets = delegate()
                {
                    // The number is the integer value of the player's PlayingState enum; the list
                    // in the summary above gives its meaning for clients.
                    return (int)rsi.PlayerControl.PlayingState;
                };

                if (this.SyncObject.InvokeRequired)
                {
                    return (int)SyncObject.Invoke(irets, new object[0]);
                }
                else
                {
                    return irets();
                }
            }
        }


        /// <summary>
        /// Start playback
        /// </summary>
        public void Play()
        {
            changePlayState(BriteMex.SoundUtility.PlayState.Play);
        }


        /// <summary>
        /// Stop playback
        /// </summary>
        public void Stop()
        {
            changePlayState(BriteMex.SoundUtility.PlayState.Stop);
        }


        /// <summary>
        /// Pause playback
        /// </summary>
        public void Pause()
        {
            changePlayState(BriteMex.SoundUtility.PlayState.Pause);
        }


        /// <summary>
        /// set the play and pause states
        /// </summary>
        /// <param name="state"></param>
        private void changePlayState(BriteMex.SoundUtility.PlayState state)
        {
            // Play, Stop and Pause all go through PlayerControl.Play, with the wanted state passed
            // as its argument.
            PlayStateParmDelegate psd = delegate(BriteMex.SoundUtility.PlayState st)
            {
                rsi.PlayerControl.Play(st);
            };

            // Like the properties, the player call is made on the user-interface thread and the
            // caller waits until it finishes.
            if (SyncObject.InvokeRequired)
            {
                SyncObject.Invoke(psd, new object[] { state });
            }
            else
            {
                psd(state);
            }
        } // changePlayState


        /// <summary>
        /// Get the left channel pen array
        /// </summary>
        /// <returns></returns>
        public int[] GetLeftCurve()
        {
            // An empty array is returned, not null, so clients can loop over the result without
            // checking it.
            return new int[] { };
        }


        /// <summary>
        /// Get the right channel pen array
        /// </summary>
        /// <returns></returns>
        public int[] GetRightCurve()
        {
            // An empty array is returned, not null, just as for the left curve.
            return new int[] { };
        }


        /// <summary>
        /// debug. release
        /// </summary>
        private void dd()
        {

        } // dd


        /// <summary>
        /// Fire the data changed event on registered clients, if any
        /// </summary>
        void FireDataChanged()
        {
            // The client dictionary is static and is changed from the async completion handler, so
            // the whole loop holds the lock; each BeginInvoke only queues the call, so the lock is
            // not held while a client handles DataReady.
            lock (remCallbackClients)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("DataChanged message will be sent to all clients.");

                AsyncCallback ayncb = new AsyncCallback(OurAsyncCallbackHandler);

                foreach (IRemCallback ircb in remCallbackClients.Values)
                {
                    DataChangedDelegate dcdeleg = new DataChangedDelegate(ircb.DataReady);
                    AsyncCallBackData stuff = new AsyncCallBackData();
                    stuff.dataChangedDelegate = dcdeleg;
                    // The client proxy is kept so that its URI can be recomputed to remove it if
                    // the call fails.
                    stuff.MbrBeingCalled = (MarshalByRefObject)ircb;
                    // The call to the client is queued asynchronously, so a slow or dead client
                    // does not hold up the caller or the other clients; failures show up only in
                    // OurAsyncCallbackHandler.
                    dcdeleg.BeginInvoke(ayncb, stuff);
                }
            }

        } // FireDataChanged


        /// <summary>
        /// Async Callback handler
        /// </summary>
        /// <param name="ar"></param>
        static void OurAsyncCallbackHandler(IAsyncResult ar)
        {
            // AsyncState is the AsyncCallBackData passed to BeginInvoke in FireDataChanged, so
            // this cast holds for every call made through that path.
            AsyncCallBackData asyncstuff = (AsyncCallBackData)ar.AsyncState;

            try
            {
                // Complete the async request by calling EndInvoke
                asyncstuff.dataChangedDelegate.EndInvoke(ar);
            }
            catch (Exception ec)
            {
                // Client connection must be broken - remove it
                BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("Client call failed: " + ec.Message);

                // This handler runs on a thread-pool thread while FireDataChanged or Attach/Detach
                // may be running, so the removal takes the same lock on the shared static
                // dictionary.
                lock (remCallbackClients)
                {
                    // Clients are keyed by their object URI, the same key AttachRemCallback uses,
                    // so a client whose call throws is dropped and gets no more notifications
                    // until it attaches again.
                    remCallbackClients.Remove( RemotingServices.GetObjectUri(asyncstuff.MbrBeingCalled));
                }
            }

            // Handle other errors (just ignore them - Client needs to deal with potential delays)
        } // OurAsyncCallbackHandler


        /// <summary>
        /// Attach a callback interface for async communication of data to external clients
        /// </summary>
        /// <param name="ircb"></param>
        private void AttachRemCallback(IRemCallback ircb)
        {
            lock (remCallbackClients)
            {
                // Indexer assignment rather than Add, so attaching the same client twice replaces
                // the entry instead of throwing on a duplicate key.
                remCallbackClients[RemotingServices.GetObjectUri((MarshalByRefObject)ircb)] = ircb;
            }
        } // AttachRemCallback


        /// <summary>
        /// Detach a callback interface for async communication of data to external clients
        /// </summary>
        /// <param name="ircb"></param>
        private void DetachRemCallback(MarshalByRefObject ircb)
        {
            lock (remCallbackClients)
            {
                // Removing a URI that is not registered does nothing.
                remCallbackClients.Remove(RemotingServices.GetObjectUri(ircb));
            }
        } // DetachRemCallback

        /// <summary>
        /// Bool Param delegate declaration
        /// </summary>
        /// <param name="s"></param>
        private delegate void BoolParamDelegate(bool s);


        /// <summary>
        /// Bool Ret Delegate declaration
        /// </summary>
        /// <returns></returns>
        private delegate bool BoolRetDelegate();


        /// <summary>
        /// Int Param delegate declaration
        /// </summary>
        /// <param name="s"></param>
        private delegate void IntParamDelegate(int s);


        /// <summary>
        /// Int Ret Delegate declaration
        /// </summary>
        /// <returns></returns>
        private delegate int IntRetDelegate();


        /// <summary>
        /// PlayStateParm Delegate declaration
        /// </summary>
        /// <param name="st"></param>
        private delegate void PlayStateParmDelegate(BriteMex.SoundUtility.PlayState st);


        /// <summary>
        /// String Param Delegate declaration
        /// </summary>
        /// <param name="s"></param>
        private delegate void StringParamDelegate(string s);


        /// <summary>
        /// String Ret Delegate declaration
        /// </summary>
        /// <returns></returns>
        private delegate string StringRetDelegate();


        /// <summary>
        /// DataChanged delegate declaration
        /// </summary>
        private delegate void DataChangedDelegate();


        /// <summary>
        /// Registered clients that want to receive callbacks when data changes
        /// </summary>
        static Dictionary<string, IRemCallback> remCallbackClients = new Dictionary<string, IRemCallback>();


        /// <summary>
        /// Async Callback Data
        /// </summary>
        private class AsyncCallBackData
        {
            /// <summary>
            /// the mechanism used to make the async call to the client
            /// </summary>
            public DataChangedDelegate dataChangedDelegate;
            
            /// <summary>
            /// the client being called
            /// </summary>
            public MarshalByRefObject MbrBeingCalled;

        } // AsyncCallBackData [nested class]

    } // FSIRem


    /// <summary>
    /// Callback interface abstraction for clients
    /// </summary>
    public interface IRemCallback
    {
        /// <summary>
        /// async callback interface
        /// </summary>
        void DataReady();

    } // IRemCallback

} // BriteMex.Kernel.FSIRem
