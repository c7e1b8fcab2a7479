namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System.Resources;

    /// <summary>
    /// The ViewOptions resource table (ViewOptions.resx), which the expandable options read their
    /// titles from.
    /// </summary>
    internal class ViewOptions
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", typeof(ViewOptions).Assembly);
                }

                return resourceManager;
            }
        }
    }
}
