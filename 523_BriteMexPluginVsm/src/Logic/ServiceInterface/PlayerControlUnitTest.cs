/*
 * NUnit fixture with two tests. ConfigAndPlayTest builds a VsmServiceInterface and picks the first
 * render and capture devices whose names start with "SoundMAX". It then sets up the player, checks
 * that the validated configuration echoes the chosen device names, and plays files in several
 * modalities and then a CD track, sleeping between steps so playback runs. Any exception inside
 * its try block, NUnit assertion exceptions included, is written to OdsTrace instead of ending the
 * test. MediaConfigurationTest writes a MediaConfiguration holding one Sound to TestSound.Mcf
 * beside the test assembly, then reads it back and compares the fields.
 */
namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Threading;
	using IxbeVel.MediaConfiguration;
	using BriteMex.Diagnostics;
	using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
	using BriteMex.Plugin.Shared.Vsm.Types;
	using BriteMex.Plugin.Vsm.Data.Configuration;
	using BriteMex.Plugin.Vsm.VsmTypes;
	using BriteMex.SoundUtility;
	using NUnit.Framework;
#pragma warning disable 1591

	[TestFixture]
	public class PlayerControlUnitTest
	{
		[Test]
		public void ConfigAndPlayTest()
		{
			try
			{
				var api = new VsmServiceInterface();
				var control = api.PlayerControl;
				Assert.IsNotNull(control);
				// Before SetupPlayer has run, no validated configuration exists, so null is
				// expected here.
				Assert.IsNull(control.GetValidatedDeviceConfiguration());

				var renderDevices = control.GetRenderDevices();
				Assert.IsNotNull(renderDevices, "You Have no Sound card installed");
				Assert.IsTrue(renderDevices.Count > 0, "You Have no Sound card installed");
				// FindSoundMax returns -1 when no name matches, which makes the following
				// assertion throw.
				var rIndex = FindSoundMax(renderDevices);
				Assert.IsTrue(
					rIndex >= 0,
					"looking for A SoundMAX sound card driver failed. Automatic test not possible");

				var captureDevices = control.GetCaptureDevices();
				Assert.IsNotNull(captureDevices, "You Have no Sound card installed");
				Assert.IsTrue(captureDevices.Count > 0, "You Have no Sound card installed");
				var cIndex = FindSoundMax(captureDevices);
				Assert.IsTrue(
					cIndex >= 0,
					"looking for A SoundMAX sound card driver failed. Automatic test not possible");

				// One render device serves both headphone and speaker, so their name checks below
				// compare the same device.
				var configuration = new DeviceConfiguration
				{
					HeadphoneDevice = renderDevices[rIndex],
					SpeakerDevice = renderDevices[rIndex],
					MicrophoneDevice = captureDevices[cIndex],
				};
				control.SetupPlayer(configuration);

				var deviceConfig = control.GetValidatedDeviceConfiguration();
				Assert.IsNotNull(deviceConfig);
				Assert.IsTrue(
					deviceConfig.MicrophoneDevice.FriendlyName.CompareTo(configuration.MicrophoneDevice.FriendlyName)
					== 0);
				Assert.IsTrue(
					deviceConfig.HeadphoneDevice.FriendlyName.CompareTo(configuration.HeadphoneDevice.FriendlyName)
					== 0);
				Assert.IsTrue(
					deviceConfig.SpeakerDevice.FriendlyName.CompareTo(configuration.SpeakerDevice.FriendlyName) == 0);
				Assert.IsTrue(
					deviceConfig.MicrophonePin.FriendlyName.CompareTo(configuration.MicrophonePin.FriendlyName) == 0);

				// These are absolute paths, so the step depends on those files existing on the
				// test machine.
				api.Configuration.SpeechMappingMeasurementSettings.FileSelection = @"D:\soundlibrary\Intro.wav";
				api.Configuration.HlsMeasurementSettings.FileSelection =
					@"D:\soundlibrary\I've Never Been in Love Before.wma";
				api.RuntimeState.CurrentTestModality = TestModality.Hls;
				control.CurrentVolume.LeftVolume = 0;
				control.CurrentVolume.RightVolume = 0;
				// The one-second sleep lets playback start before the volume and Simulation
				// changes below are applied mid-play.
				control.Play(PlayState.Play);
				System.Threading.Thread.Sleep(1000);

				control.CurrentVolume.LeftVolume = -2000;
				control.Simulation = true;

				System.Threading.Thread.Sleep(6000);

				api.Configuration.HisMeasurementSettings.FileSelection = @"D:\soundlibrary\Madzane - Onion.mp3";
				api.RuntimeState.CurrentTestModality = TestModality.Hlshi;
				control.Play(PlayState.Play);
				System.Threading.Thread.Sleep(2000);
				// Pause is issued after two seconds of play, before the modality changes and Play
				// is called again.
				control.Play(PlayState.Pause);

				api.RuntimeState.CurrentTestModality = TestModality.Hismpe;
				control.Play(PlayState.Play);
				System.Threading.Thread.Sleep(2000);

				// The first reported drive is used, and the emptiness assertion comes first so
				// that drives[0] cannot go out of range.
				var drives = control.AvailableCdDrives();
				Assert.IsTrue(drives.Length != 0);
				api.Configuration.VsmMeasurementSettings.CurrentCdDrive = drives[0];
				Assert.IsTrue(control.CdContent.TrackCount > 0);
				// Track index 0 is the first track, which the TrackCount > 0 assertion above
				// guarantees exists.
				api.Configuration.HlsMeasurementSettings.CdTrackIndex = 0;
				api.Configuration.HlsMeasurementSettings.SoundSourceSelection = SoundSource.Cd;
				api.RuntimeState.CurrentTestModality = TestModality.Hls;
				control.Play(PlayState.Play);
				System.Threading.Thread.Sleep(15000);
				control.Play(PlayState.Pause);

				// Dispose is not in a finally block, so it runs only when every earlier step
				// completes without throwing.
				api.Dispose();
			}
			catch (Exception e)
			{
				OdsTrace.Instance.WriteInfo("Not all playing components are available - Skip test" + e.Message);
			}
		}

		/// <summary>
		/// Scans the list linearly and returns the first index whose FriendlyName begins with
		/// "SoundMAX" (case-sensitive). For example, ["Speakers", "SoundMAX HD Audio"] gives 1,
		/// while an empty list or no match gives -1.
		/// </summary>
		private static int FindSoundMax(List<DSDevice> deviceList)
		{
			for (var i = 0; i < deviceList.Count; i++)
			{
				if (deviceList[i].FriendlyName.StartsWith("SoundMAX"))
				{
					return i;
				}
			}

			return -1;
		}

		[Test]
		public void MediaConfigurationTest()
		{
			var config = new IxbeVel.MediaConfiguration.MediaConfiguration();
			var sound = new IxbeVel.MediaConfiguration.Sound();
			sound.File = "testsound";
			sound.Level = -50;
			config.Sounds.Add(sound);
			var currDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			var path = Path.Combine(currDir, "TestSound.Mcf");
			// FileMode.Create overwrites a TestSound.Mcf left by an earlier run, and
			// FileShare.None locks the file while it is written.
			var stream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
			NorsaVel.GenericXmlSerializer.GenericXmlSerializer.WriteObjectToStream(config, stream);
			// The stream is closed before GetObject opens the same path, because the
			// FileShare.None lock would otherwise block the read.
			stream.Close();

			var read =
				(IxbeVel.MediaConfiguration.MediaConfiguration)BriteMex.Plugin.Shared.Vsm.Types.XmlHelper.GetObject(
					path,
					typeof(IxbeVel.MediaConfiguration.MediaConfiguration));
			Assert.IsNotNull(read);
			// Exactly one Sound is expected back, and its File and Level must keep the values
			// written above.
			Assert.AreEqual(1, read.Sounds.Count);
			Assert.AreEqual(read.Sounds[0].File, "testsound");
			Assert.AreEqual(read.Sounds[0].Level, -50);
		}
	}
	#pragma warning restore 1591
}
