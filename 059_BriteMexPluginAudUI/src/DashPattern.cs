/*
 * Picks one of eight fixed dash patterns by a one-based index and cycles through them when the
 * index passes eight.
 */
namespace BriteMex.Plugin.Aud.UI
{
    public class DashPattern
    {
        public static float[] GetDashPattern(int index)
        {
            // Zero and negative indices give null rather than a pattern.
            if (index < 1) return null;

            float[][] dashPattern = new float[][]
                {
                    new float[] {3, 9},
                    new float[] {9, 9},
                    new float[] {3, 9, 9, 9},
                    new float[] {3, 9, 3, 9, 9, 9},
                    new float[] {3, 9, 9, 9, 9, 9},
                    new float[] {3, 9, 3, 9, 3, 9, 9, 9},
                    new float[] {3, 9, 3, 9, 9, 9, 9, 9},
                    new float[] {3, 9, 9, 9, 9, 9, 9, 9},
                };
            // Index 1 gives {3, 9}, 8 gives the last row and 9 wraps back to {3, 9}. The table is
            // rebuilt on each call, so every caller gets its own array.
            return dashPattern[(index-1) % dashPattern.GetLength(0)];
        }
    }
}
