// Stand-in for the ActiveX wrapper of the native TMImpETFPView control: a plain UserControl in the view's place (the native view cannot be hosted here).
namespace AxTMImpETFPViewLib
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Takes the place of the ETFP view; the view factory lays it out on its hidden form and hands
    /// its object to the native logic as the view.
    /// </summary>
    public class AxTMImpETFPView : UserControl, ISupportInitialize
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
