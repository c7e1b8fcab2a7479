namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// A DP OAE norm data name combobox converter.
    /// </summary>
    public class DpOaeNormDataNameComboboxConverter : NormDataNameComboboxConverter
    {
    }
}
