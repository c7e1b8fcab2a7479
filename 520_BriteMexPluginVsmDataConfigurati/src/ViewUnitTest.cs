/*
 * NUnit tests that check three view settings objects of a Configuration: HLS, HIS and speech
 * mapping. Each test reads the view's current and default OverlaySelection and subscribes to the
 * configuration's changed event for that view. It then passes the matching bool field by ref to
 * XTestOverlaySelection, which flips each overlay flag and asserts that the event fired. It then
 * resets the view to defaults and runs XTestDefaults. The HLS test also checks that
 * ViewModeChanged reports each mode that is set.
 */
using System;
using NUnit.Framework;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.VsmTypes;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    [TestFixture]
    public class ViewUnitTest
    {
        /// <summary>
        /// Each changed flag is set only by its event handler. NUnit reuses one fixture instance
        /// across tests, so these fields keep their values between tests; XTestOverlaySelection
        /// clears its flag before using it.
        /// </summary>
        bool hlsViewChanged;
        bool hisViewChanged;
        bool speechMappingViewChanged;
        /// <summary>
        /// Last mode delivered by ViewModeChanged, read right after each ViewMode assignment.
        /// </summary>
        ViewMode hlsViewMode;

        [Test]
        public void TestHlsView()
        {
            Configuration c = new Configuration();

            HlsView hlsView = c.HlsViewSettings;
            OverlaySelection currentSelection = hlsView.CurrentOverlaySelection;
            OverlaySelection defaultSelection = hlsView.DefaultOverlaySelection;

            // Must be subscribed before the overlay checks run, or hlsViewChanged stays false and
            // every IsTrue assertion fails.
            c.HlsViewSettingsChanged += new EventHandler(configuration_HlsViewSettingsChanged);

            // The field is passed by ref, so the event handler's write to hlsViewChanged is the
            // same storage XTestOverlaySelection reads as viewChanged.
            XTestOverlaySelection(defaultSelection, currentSelection, ref hlsViewChanged);

            // Compares the selection objects captured at the start of this test, so it checks them
            // after the reset rather than fetching them again.
            c.HlsViewSettings.SetOverlaySelectionToDefault();
            XTestDefaults(defaultSelection, currentSelection);

            //ViewMode
            c.HlsViewSettings.ViewModeChanged += new ViewModeChangedEventHandler(HlsViewSettings_ViewModeChanged);
            // The handler is attached just above, so each assignment's event lands in hlsViewMode
            // before the following assertion reads it.
            c.HlsViewSettings.ViewMode = ViewMode.Hearing;
            Assert.AreEqual(ViewMode.Hearing, hlsViewMode);

            c.HlsViewSettings.ViewMode = ViewMode.Unhearing;
            Assert.AreEqual(ViewMode.Unhearing, hlsViewMode);
        }

        [Test]
        public void TestHisView()
        {
            // Same sequence as the HLS test, using the HIS view's event and flag.
            Configuration c = new Configuration();

            HisView hisView = c.HisViewSettings;
            OverlaySelection currentSelection = hisView.CurrentOverlaySelection;
            OverlaySelection defaultSelection = hisView.DefaultOverlaySelection;

            c.HisViewSettingsChanged += new EventHandler(configuration_HisViewSettingsChanged);

            XTestOverlaySelection(defaultSelection, currentSelection, ref hisViewChanged);

            c.HisViewSettings.SetOverlaySelectionToDefault();
            XTestDefaults(defaultSelection, currentSelection);
        }

        [Test]
        public void TestSpeechMappingView()
        {
            // Same sequence as the HLS test, using the speech mapping view's event and flag.
            Configuration c = new Configuration();

            SpeechMappingView speechMappingView = c.SpeechMappingViewSettings;
            OverlaySelection currentSelection = speechMappingView.CurrentOverlaySelection;
            OverlaySelection defaultSelection = speechMappingView.DefaultOverlaySelection;

            c.SpeechMappingViewSettingsChanged += new EventHandler(configuration_SpeechMappingViewSettingsChanged);

            XTestOverlaySelection(defaultSelection, currentSelection, ref speechMappingViewChanged);

            c.SpeechMappingViewSettings.SetOverlaySelectionToDefault();
            XTestDefaults(defaultSelection, currentSelection);
        }

        /// <summary>
        /// This is a convenience method for testing the overlay selection.
        /// <para>The create overlay selections are asserted to be correct and all of the tests ensure that
        /// the viewChange boolean is changed when the respective OverlaySelection properties are changed. 
        /// And it is asserted that the current selections change with the defaults after each default change.</para>
        /// </summary>
        void XTestOverlaySelection(OverlaySelection defaulSelection, OverlaySelection currrentSelection, ref bool viewChanged)
        {
            // Cleared so that only changes made inside this method can set the flag.
            viewChanged = false;
            // Precondition: on entry the current selection matches the default for each flag.
            Assert.AreEqual(defaulSelection.NormalAudiogram, currrentSelection.NormalAudiogram);
            // Setting current to the opposite of the default must raise the view's changed event.
            currrentSelection.NormalAudiogram = !defaulSelection.NormalAudiogram;
            Assert.IsFalse(defaulSelection.NormalAudiogram == currrentSelection.NormalAudiogram);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            // Toggling the default twice leaves its value unchanged, but current must follow it.
            // Example: both start false and current is set to true; default set to true copies
            // true into current; default set back to false copies false. The equality check below
            // passes only if setting the default copies into current. The flag check cannot tell
            // which of the two sets raised the event.
            defaulSelection.NormalAudiogram = !defaulSelection.NormalAudiogram;
            defaulSelection.NormalAudiogram = !defaulSelection.NormalAudiogram;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.NormalAudiogram, currrentSelection.NormalAudiogram);
            viewChanged = false;

            // The same pair of checks, first editing current and then double-toggling the default,
            // repeats for each remaining flag.
            Assert.AreEqual(defaulSelection.Pictures, currrentSelection.Pictures);
            currrentSelection.Pictures = !defaulSelection.Pictures;
            Assert.IsFalse(defaulSelection.Pictures == currrentSelection.Pictures);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.Pictures = !defaulSelection.Pictures;
            defaulSelection.Pictures = !defaulSelection.Pictures;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.Pictures, currrentSelection.Pictures);
            viewChanged = false;

            Assert.AreEqual(defaulSelection.PersonalSpeechBanana, currrentSelection.PersonalSpeechBanana);
            currrentSelection.PersonalSpeechBanana = !defaulSelection.PersonalSpeechBanana;
            Assert.IsFalse(defaulSelection.PersonalSpeechBanana == currrentSelection.PersonalSpeechBanana);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.PersonalSpeechBanana = !defaulSelection.PersonalSpeechBanana;
            defaulSelection.PersonalSpeechBanana = !defaulSelection.PersonalSpeechBanana;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.PersonalSpeechBanana, currrentSelection.PersonalSpeechBanana);
            viewChanged = false;

            Assert.AreEqual(defaulSelection.Severity, currrentSelection.Severity);
            currrentSelection.Severity = !defaulSelection.Severity;
            Assert.IsFalse(defaulSelection.Severity == currrentSelection.Severity);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.Severity = !defaulSelection.Severity;
            defaulSelection.Severity = !defaulSelection.Severity;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.Severity, currrentSelection.Severity);
            viewChanged = false;

            Assert.AreEqual(defaulSelection.SpeechBanana, currrentSelection.SpeechBanana);
            currrentSelection.SpeechBanana = !defaulSelection.SpeechBanana;
            Assert.IsFalse(defaulSelection.SpeechBanana == currrentSelection.SpeechBanana);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.SpeechBanana = !defaulSelection.SpeechBanana;
            defaulSelection.SpeechBanana = !defaulSelection.SpeechBanana;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.SpeechBanana, currrentSelection.SpeechBanana);
            viewChanged = false;

            Assert.AreEqual(defaulSelection.SpeechLetters, currrentSelection.SpeechLetters);
            currrentSelection.SpeechLetters = !defaulSelection.SpeechLetters;
            Assert.IsFalse(defaulSelection.SpeechLetters == currrentSelection.SpeechLetters);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.SpeechLetters = !defaulSelection.SpeechLetters;
            defaulSelection.SpeechLetters = !defaulSelection.SpeechLetters;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.SpeechLetters, currrentSelection.SpeechLetters);
            viewChanged = false;

            Assert.AreEqual(defaulSelection.UnheardArea, currrentSelection.UnheardArea);
            currrentSelection.UnheardArea = !defaulSelection.UnheardArea;
            Assert.IsFalse(defaulSelection.UnheardArea == currrentSelection.UnheardArea);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.UnheardArea = !defaulSelection.UnheardArea;
            defaulSelection.UnheardArea = !defaulSelection.UnheardArea;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.UnheardArea, currrentSelection.UnheardArea);
            viewChanged = false;

            // Last flag. viewChanged is not cleared afterwards because no caller reads it after
            // this method returns.
            Assert.AreEqual(defaulSelection.VisibleSpeech, currrentSelection.VisibleSpeech);
            currrentSelection.VisibleSpeech = !defaulSelection.VisibleSpeech;
            Assert.IsFalse(defaulSelection.VisibleSpeech == currrentSelection.VisibleSpeech);
            Assert.IsTrue(viewChanged);
            viewChanged = false;

            defaulSelection.VisibleSpeech = !defaulSelection.VisibleSpeech;
            defaulSelection.VisibleSpeech = !defaulSelection.VisibleSpeech;
            Assert.IsTrue(viewChanged);
            Assert.AreEqual(defaulSelection.VisibleSpeech, currrentSelection.VisibleSpeech);
        }

        /// <summary>
        /// Checks the same eight flags that XTestOverlaySelection edits, so a flag added to one
        /// method needs adding to the other.
        /// </summary>
        void XTestDefaults(OverlaySelection defaultSelection, OverlaySelection currentSelection)
        {
            Assert.AreEqual(defaultSelection.NormalAudiogram, currentSelection.NormalAudiogram);
            Assert.AreEqual(defaultSelection.Pictures, currentSelection.Pictures);
            Assert.AreEqual(defaultSelection.PersonalSpeechBanana, currentSelection.PersonalSpeechBanana);
            Assert.AreEqual(defaultSelection.Severity, currentSelection.Severity);
            Assert.AreEqual(defaultSelection.SpeechBanana, currentSelection.SpeechBanana);
            Assert.AreEqual(defaultSelection.SpeechLetters, currentSelection.SpeechLetters);
            Assert.AreEqual(defaultSelection.UnheardArea, currentSelection.UnheardArea);
            Assert.AreEqual(defaultSelection.VisibleSpeech, currentSelection.VisibleSpeech);
        }

        /// <summary>
        /// Only records that the event fired. Each test builds a new Configuration, so
        /// subscriptions do not carry over between tests.
        /// </summary>
        void configuration_HlsViewSettingsChanged(object sender, EventArgs e)
        {
            hlsViewChanged = true;
        }

        void configuration_HisViewSettingsChanged(object sender, EventArgs e)
        {
            hisViewChanged = true;
        }

        void configuration_SpeechMappingViewSettingsChanged(object sender, EventArgs e)
        {
            speechMappingViewChanged = true;
        }

        /// <summary>
        /// Copies the new mode from the event args so the test can assert on it.
        /// </summary>
        void HlsViewSettings_ViewModeChanged(object sender, ViewModeChangedEventArgs e)
        {
            hlsViewMode = e.ViewMode;
        }
    }
}
