/*
 * Carries one test modality, fixed when the args are built, to handlers of test-modality events.
 */
using System;

namespace BriteMex.Plugin.Vsm.VsmTypes
{
    public class TestModalityEventArgs : EventArgs
    {
        private readonly TestModality testModality;
        public TestModalityEventArgs(TestModality testModality)
        {
            this.testModality = testModality;
        }

        /// <summary>
        /// Enum aliases share values, so an event raised with Main reports Audiogram here.
        /// </summary>
        public TestModality CurrentTestModality => this.testModality;
    }
}
