/*
 * Gives AboutDeviceVM a fixed property list for the designer and passes null for both base
 * constructor arguments.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  [ExcludeFromCodeCoverage]
  public class AboutDeviceVMDesignData : AboutDeviceVM
  {
    public AboutDeviceVMDesignData() : base(null, null)
    {
      // Eight rows, seven of them the same Serial entry, so the list has enough rows for a layout
      // preview.
      Properties = new List<PropertyValue>()
      {
        new PropertyValue("Name", "Zodiac"),
        new PropertyValue("Serial", "12236336"),
        new PropertyValue("Serial", "12236336"),
        new PropertyValue("Serial", "12236336"),
        new PropertyValue("Serial", "12236336"),
        new PropertyValue("Serial", "12236336"),
        new PropertyValue("Serial", "12236336"),
        new PropertyValue("Serial", "12236336"),
      };
    }
  }
}
