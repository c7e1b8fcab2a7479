/*
 * Returns a string's length, capped at maxLength, as a short, and returns 0 for a null string.
 */
using System;
using System.Linq;

namespace BriteMex.Data.Audiogram.Aud200
{
  internal static class StringLengthHelper
  {
    internal static short GetLength(string @string, int maxLength)
    {
      if (@string == null)
      {
        return 0;
      }
      return (short)Math.Min(@string.Length, maxLength);
    }
  }
}
