using System;

namespace NorsaVel.DataModel.Attributes
{
    /// <summary>
    /// The name an enum is shown under (the DP presentation's overlay selection, 343).
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class EnumDisplayAttribute : Attribute
    {
        public EnumDisplayAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }
}
