namespace BriteMex.Plugin.Rem.UI.Components {
public class ManualTarget : System.Windows.Forms.UserControl {}
public class CouplerMeasurementTable : System.Windows.Forms.UserControl {}
public class FittingDetailsControlManual : FittingDetailsControlBase {}
}
