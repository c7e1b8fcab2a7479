namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// The texts of the graphs' and tables' menus and headers, looked up by key in StringResource.resx (culture of the UI
    /// thread).
    /// </summary>
    internal class StringResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("IxbeVel.Immittance.UIElements.StringResource", typeof(StringResource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DeleteCurve => ResourceManager.GetString("DeleteCurve", Culture);

        internal static string SwapEar => ResourceManager.GetString("SwapEar", Culture);

        internal static string SetThreshold => ResourceManager.GetString("SetThreshold", Culture);

        internal static string SetNoResponse => ResourceManager.GetString("SetNoResponse", Culture);

        internal static string RemoveThreshold => ResourceManager.GetString("RemoveThreshold", Culture);

        internal static string DeleteAllCurves => ResourceManager.GetString("DeleteAllCurves", Culture);

        internal static string MoveUp => ResourceManager.GetString("MoveUp", Culture);

        internal static string MoveDown => ResourceManager.GetString("MoveDown", Culture);

        internal static string InsertTpp => ResourceManager.GetString("InsertTpp", Culture);

        internal static string RemoveTpp => ResourceManager.GetString("RemoveTpp", Culture);

        internal static string ResetTpp => ResourceManager.GetString("ResetTpp", Culture);

        internal static string ChangeType => ResourceManager.GetString("ChangeType", Culture);

        internal static string Positive => ResourceManager.GetString("Positive", Culture);

        internal static string Negative => ResourceManager.GetString("Negative", Culture);

        internal static string DecaPascal => ResourceManager.GetString("DecaPascal", Culture);

        internal static string AddMarker => ResourceManager.GetString("AddMarker", Culture);

        internal static string DeleteMarker => ResourceManager.GetString("DeleteMarker", Culture);

        internal static string ChangeEar => ResourceManager.GetString("ChangeEar", Culture);

        internal static string MoveToTop => ResourceManager.GetString("MoveToTop", Culture);
    }
}
