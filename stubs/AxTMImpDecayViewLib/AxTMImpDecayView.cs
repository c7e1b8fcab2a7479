// Stand-in for the ActiveX wrapper of the native TMImpDecayView control: a plain UserControl in the view's place (the native view cannot be hosted here).
namespace AxTMImpDecayViewLib
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Takes the place of the Decay view; the view factory lays it out on its hidden form and hands
    /// its object to the native logic as the view.
    /// </summary>
    public class AxTMImpDecayView : UserControl, ISupportInitialize
    {
        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(false);
        }

        /// <summary>
        /// The object that stands for the view's control; with no native control, the view itself.
        /// </summary>
        public object GetOcx()
        {
            return this;
        }
    }
}
