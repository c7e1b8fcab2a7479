namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin
{
    /// <summary>
    /// The QuickSIN test options section (the test types as radio buttons, texts as
    /// EnumUtil.GetTextForGui gives them), bound to a QuickSinTestOptionsVm.
    /// </summary>
    public partial class QuickSinTestOptions
    {
        public QuickSinTestOptions()
        {
            InitializeComponent();
        }
    }
}
