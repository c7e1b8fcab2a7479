/*
 * Supplies a fixed default birth date through a static property.
 */
using System;

namespace BriteMex.Plugin.Rem
{
  public static class Constants
  {
    public static DateTime DefaultBirthDate
    {
      // A new value is built on each read: midnight, 1 January 1990, with
      // DateTimeKind.Unspecified.
      get { return new DateTime(1990, 1, 1, 0, 0, 0, 0); }
    }
  }
}
