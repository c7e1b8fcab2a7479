/*
 * Cuts a string at the first occurrence of a substring and returns the part before it, or the
 * whole string when it is absent; null or empty input comes back unchanged.
 */
namespace IxbeVel.Immittance.UIElements.Utility
{
   internal static class StringUtil
   {
      internal static string GetPrefixOrFullString(this string s, string weDontWantThis)
      {
         if (string.IsNullOrEmpty(s)) return s;
         int bad = s.IndexOf(weDontWantThis);
         if (bad >= 0) return s.Substring(0, bad);
         return s;
      }
   }
}
