/*
 * Enum type converter that passes the EnumStrings resource type to its base.
 */
using System.Diagnostics.CodeAnalysis;

using NorsaVel.BinarySerializer;

namespace IxbeVel.Immittance.Presentation
{
  using System.Windows.Markup;

  public class LocalEnumTypeConverter : EnumTypeConverter
  {
    public LocalEnumTypeConverter() : base(typeof(EnumStrings)) { }
  }
}
