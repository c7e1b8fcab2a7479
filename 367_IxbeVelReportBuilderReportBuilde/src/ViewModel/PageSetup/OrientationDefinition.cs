/*
 * Pairs a page orientation value with its localized display name for a selection list. The
 * constructor maps Landscape to itself and any other enum value to Portrait. It then reads the
 * matching label through the nested Lang class, which looks the key up in a ResourceManager named
 * after this type and throws InvalidOperationException when the key is missing.
 */
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    using System.Resources;

    [GenerateLangText("Portrait", "Portrait")]
    [GenerateLangText("Landscape", "Landscape")]
    public class OrientationDefinition
    {
        public OrientationDefinition(Orientation value)
        {
            // Anything that is not Landscape falls to Portrait, including an out-of-range value
            // cast to the enum, so Value is always one of the two named members.
            if (value == Orientation.Landscape)
            {
                DisplayName = Lang.Landscape();
                Value = Orientation.Landscape;
            }
            else
            {
                DisplayName = Lang.Portrait();
                Value = Orientation.Portrait;
            }
        }

        public string DisplayName { get; private set; }

        public Orientation Value { get; private set; }

        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup.OrientationDefinition", typeof(OrientationDefinition).Assembly);
            public static string Portrait()
            {
                string val = _rm.GetString("Portrait");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Portrait");
                return val;
            }
            public static string Landscape()
            {
                string val = _rm.GetString("Landscape");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Landscape");
                return val;
            }
        }

        public enum Orientation
        {
            Portrait,
            Landscape
        }
    }
}
