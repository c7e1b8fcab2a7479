/*
 * NUnit fixture for Configuration whose private handlers match the signature of its view-settings
 * events and record each event as a boolean flag.
 */
using System;

using NUnit.Framework;

using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.Data.Configuration {
	[TestFixture]
	public class ConfigurationUnitTest {
		#region private members
		/// <summary>
		/// One flag per view event, set to true by the matching handler when that event fires.
		/// </summary>
		bool hisViewChanged;
		bool hlsViewChanged;
		bool speechViewChanged;
		bool audiogramViewChanged;
		bool occlusionViewChanged;
		#endregion
        
		[Test]
		public void TestConfiguration() {
		}

		private void configuration_HisViewSettingsChanged(object sender, EventArgs e) {
			hisViewChanged = true;
		}

		private void configuration_HlsViewSettingsChanged(object sender, EventArgs e) {
			hlsViewChanged = true;
		}

		private void configuration_SpeechMappingViewSettingsChanged(object sender, EventArgs e) {
			speechViewChanged = true;
		}

		private void configuration_AudiogramViewSettingsChanged(object sender, EventArgs e) {
			audiogramViewChanged = true;
		}

		private void configuration_OclusionViewSettingsChanged(object sender, EventArgs e) {
			occlusionViewChanged = true;
		}
	}
}
