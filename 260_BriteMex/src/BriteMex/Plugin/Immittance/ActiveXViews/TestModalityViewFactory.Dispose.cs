/*
 * Disposes the factory's five shared views, skipping any that are null, then disposes the hidden
 * host form and sets every field to null.
 */
using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.ActiveXViews
{
    public partial class TestModalityViewFactory
    {
        /// <summary>
        /// Releases the five shared views and the hidden form that hosts them (called by TheDispose).
        /// </summary>
        protected void MyDispose()
        {
            Control[] views = { m_pAxETFPView, m_pAxDecayView, m_pAxThresholdView, m_pAxTympView, m_pAxControlPanel };
            foreach (Control view in views)
            {
                if (view != null)
                {
                    view.Dispose();
                }
            }
            // Once these fields are cleared, a repeated call builds an all-null array and disposes
            // nothing a second time.
            m_pAxETFPView = null;
            m_pAxDecayView = null;
            m_pAxThresholdView = null;
            m_pAxTympView = null;
            m_pAxControlPanel = null;

            if (dummyForm != null)
            {
                dummyForm.Dispose();
                dummyForm = null;
            }
        }
    }
}
