/*
 * Holds the fixed texts of the notice about anonymous usage statistics as read-only properties for
 * a view to bind to. All five are filled once in the constructor and never change afterwards.
 */
using GalaSoft.MvvmLight;
using Jaltatec.Bootstrapper.Configuration;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Represents the data model which is used to show information that infoms the
    /// user how the anonymous statistics feature works.
    /// </summary>
    public sealed class AnonStatInfoVm : ViewModelBase
    {
        public AnonStatInfoVm()
        {
            // Runs before any view can bind, so the plain private setters need no property-changed
            // notification.
            SetUntranslatedText();
        }

        private void SetUntranslatedText()
        {
            TheTitle = "Anonymous Usage Statistics";
            Text1 = "Please read the following carefully.";

            var text2Begin = "ZalriVio contains a tool that enables you to share anonymous usage statistics with Jaltatec ";
            var text2Line2 = "to help us better understand the needs of our customers, ";
            var text2Line3 = "and to improve our products and services.";

            // Each fragment except the last ends in a space, so joining them yields one continuous
            // sentence.
            Text2 = text2Begin + text2Line2 + text2Line3;

            var text3Line1 = "No personal or patient data will be included. ";
            var text3Line2 = "Only anonymous data related to the usage of the software is included.";
            Text3 = text3Line1 + text3Line2;

            Text4 = "The usage statistics tool can be disabled (see the description in the manual).";
        }

        public string TheTitle { get; private set; }
        public string Text1 { get; private set; }
        public string Text2 { get; private set; }
        public string Text3 { get; private set; }
        public string Text4 { get; private set; }
    }
}
