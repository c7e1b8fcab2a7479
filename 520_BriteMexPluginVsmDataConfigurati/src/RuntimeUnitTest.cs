using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.VsmTypes;
#if (IncludeNUnit)
using NUnit.Framework;
#endif


namespace BriteMex.Plugin.Vsm.Data.Configuration
{
#if (IncludeNUnit)
	[TestFixture]
#endif
	public class RuntimeUnitTest
	{
		private bool eventRepeatPlaying = false;

		private ConnectionState eventConnectionState;

		private TestModality eventCurrentTestmodality = TestModality.AcousticReflex;

		private EarStates eventEarSelection = EarStates.None;
#if (IncludeNUnit)
		[Test]
#endif
		public void TestRuntimeState()
		{
			Configuration config = new Configuration();
			RuntimeState rs = new RuntimeState(config);
			IRuntimeState rsIf = rs;
			rsIf.ConnectionStateChanged += new ConnectionStateEventHandler(iRuntimeState_ConnectionStateChanged);
			rsIf.EarSelectionChanged += new EarSelectionEventHandler(iRuntimeState_EarSelectionChanged);
			rsIf.TestModalityChanged += new TestModalityEventHandler(iRuntimeState_TestModalityChanged);
#if (IncludeNUnit)
			Assert.AreEqual(TestModality.Tympanometry, rsIf.CurrentTestModality);
			Assert.IsTrue(rsIf.ConnectionState == ConnectionState.NotConnected);
#endif

			rs.ConnectionState = ConnectionState.NotConnected;
#if (IncludeNUnit)
			Assert.IsTrue(eventConnectionState == ConnectionState.NotConnected);
			Assert.IsTrue(rsIf.ConnectionState == ConnectionState.NotConnected);
#endif

			rs.ConnectionState = ConnectionState.Connected;
#if (IncludeNUnit)
			Assert.IsTrue(ConnectionState.Connected == eventConnectionState);
			Assert.IsTrue(ConnectionState.Connected == rsIf.ConnectionState);
#endif
			rsIf.CurrentTestModality = TestModality.UncomfortSingleTone;
#if (IncludeNUnit)
			Assert.AreEqual(TestModality.UncomfortSingleTone, eventCurrentTestmodality);
			Assert.AreEqual(TestModality.UncomfortSingleTone, rsIf.CurrentTestModality);
#endif
			rsIf.CurrentTestModality = TestModality.SpeechMapping;
#if (IncludeNUnit)
			Assert.AreEqual(TestModality.SpeechMapping, eventCurrentTestmodality);
			Assert.AreEqual(TestModality.SpeechMapping, rsIf.CurrentTestModality);
#endif

#if (IncludeNUnit)
			Assert.AreEqual(EarStates.None | EarStates.Both | EarStates.Right | EarStates.Left,
				rsIf.ValidEarStates[TestModality.SpeechMapping]);
			Assert.AreEqual(EarStates.None | EarStates.Both | EarStates.Right | EarStates.Left,
				rsIf.ValidEarStates[TestModality.ElevatedMonitoredLiveVoice]);
			Assert.AreEqual(EarStates.Both | EarStates.Right | EarStates.Left,
				rsIf.ValidEarStates[TestModality.UncomfortSingleTone]);
#endif

			rsIf.CurrentTestModality = TestModality.SpeechMapping;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Right, rsIf.CurrentEarSelection);
#endif
			rsIf.CurrentTestModality = TestModality.ElevatedMonitoredLiveVoice;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Right, rsIf.CurrentEarSelection);
#endif
			rsIf.CurrentTestModality = TestModality.UncomfortSingleTone;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Right, rsIf.CurrentEarSelection);
#endif

			rsIf.CurrentTestModality = TestModality.ElevatedMonitoredLiveVoice;
			rsIf.CurrentEarSelection = EarStates.Left;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Left, eventEarSelection);
#endif

			rsIf.CurrentTestModality = TestModality.SpeechMapping;
			rsIf.CurrentEarSelection = EarStates.Both;
			rsIf.CurrentTestModality = TestModality.UncomfortSingleTone;
			rsIf.CurrentEarSelection = EarStates.Right;
			rsIf.CurrentTestModality = TestModality.ElevatedMonitoredLiveVoice;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Left, rsIf.CurrentEarSelection);
#endif
			rsIf.CurrentTestModality = TestModality.UncomfortSingleTone;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Right, rsIf.CurrentEarSelection);
#endif
			rsIf.CurrentTestModality = TestModality.SpeechMapping;
#if (IncludeNUnit)
			Assert.AreEqual(EarStates.Both, rsIf.CurrentEarSelection);
#endif


		}
		void iRuntimeState_EarSelectionChanged(object sender, EarSelectionEventArgs e)
		{
			eventEarSelection = e.EarSelection;
		}

		void iRuntimeState_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
		{
			eventConnectionState = e.ConnectionState;
		}

		void iRuntimeState_RepeatPlayingChanged(object sender, BoolEventArgs e)
		{
			eventRepeatPlaying = e.State;
		}

		void iRuntimeState_TestModalityChanged(object sender, TestModalityEventArgs e)
		{
			eventCurrentTestmodality = e.CurrentTestModality;
		}
	}
}
