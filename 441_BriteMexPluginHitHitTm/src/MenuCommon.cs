using System;
using System.Windows.Forms;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic;

namespace BriteMex.Plugin.Hit.HitTm
{
    /// <summary>
    /// The menu and tool bar of the standard test screen: the coupler the hearing aid is measured
    /// in (2cc coupler or ear simulator), which may be changed only while a test could be started,
    /// and whether testing is possible now.
    /// </summary>
    public class MenuCommon
    {
        private readonly Func<EarStates> getEarState;
        private readonly ToolStripButton coupler2cc;
        private readonly ToolStripButton couplerEarSimulator;
        private readonly ToolStripLabel canTestLabel;
        private readonly MenuItem menu2cc;
        private readonly MenuItem menuEarSimulator;

        public MenuCommon(Func<EarStates> getEarState)
        {
            this.getEarState = getEarState;

            coupler2cc = new ToolStripButton(StringResource.str2ccEnable) { CheckOnClick = false };
            coupler2cc.Click += (sender, e) => SelectCoupler(Coupler.C2cc);
            couplerEarSimulator = new ToolStripButton(StringResource.strEarSimulatorEnable) { CheckOnClick = false };
            couplerEarSimulator.Click += (sender, e) => SelectCoupler(Coupler.CEarSimulator);
            canTestLabel = new ToolStripLabel();
            ToolBar = new ToolStrip(coupler2cc, couplerEarSimulator, new ToolStripSeparator(), canTestLabel);

            menu2cc = new MenuItem(StringResource.str2ccEnable, (sender, e) => SelectCoupler(Coupler.C2cc)) { RadioCheck = true };
            menuEarSimulator = new MenuItem(StringResource.strEarSimulatorEnable, (sender, e) => SelectCoupler(Coupler.CEarSimulator)) { RadioCheck = true };
            Menu = new MainMenu(new[] { new MenuItem(StringResource.MenuCommon, new[] { menu2cc, menuEarSimulator }) });
        }

        public Menu Menu { get; private set; }

        public ToolStrip ToolBar { get; private set; }

        /// <summary>
        /// Shows whether a test can be started, and allows a coupler change only then.
        /// </summary>
        public void CanTestChanged(TestHandler.CanTestResult canTest)
        {
            switch (canTest)
            {
                case TestHandler.CanTestResult.Yes:
                    canTestLabel.Text = StringResource.CanTestGeneral_Yes;
                    break;
                case TestHandler.CanTestResult.NoDisconnected:
                    canTestLabel.Text = StringResource.CanTestGeneral_NoDisconnected;
                    break;
                case TestHandler.CanTestResult.NoReadOnly:
                    canTestLabel.Text = StringResource.CanTestGeneral_NoReadOnly;
                    break;
                case TestHandler.CanTestResult.NoTesting:
                    canTestLabel.Text = StringResource.CanTestGeneral_NoTesting;
                    break;
            }
            bool editable = canTest == TestHandler.CanTestResult.Yes;
            coupler2cc.Enabled = couplerEarSimulator.Enabled = editable;
            menu2cc.Enabled = menuEarSimulator.Enabled = editable;
        }

        /// <summary>
        /// Marks the coupler of the general measurement settings.
        /// </summary>
        public void UpdateCouplerType(Coupler coupler)
        {
            coupler2cc.Checked = menu2cc.Checked = coupler == Coupler.C2cc;
            couplerEarSimulator.Checked = menuEarSimulator.Checked = coupler == Coupler.CEarSimulator;
        }

        /// <summary>
        /// Marks the coupler of the given configuration's general measurement settings.
        /// </summary>
        public void SetConfig(BriteMex.Plugin.Hit.Logic.Configuration.Config config)
        {
            UpdateCouplerType(config.GeneralMeasurementSettings.CouplerType);
        }

        /// <summary>
        /// The chosen coupler becomes the general setting, and the coupler of the ear's data while
        /// that holds no measurement yet.
        /// </summary>
        private void SelectCoupler(Coupler coupler)
        {
            EarStates ear = getEarState();
            DataHandler.Instance.ModifyGeneralMeasurementSettings(ear, coupler);
            DataHandler.Instance.UpdateGeneralMeasurement_CouplerType(ear, coupler);
        }
    }
}
