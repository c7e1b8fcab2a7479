/*
 * Keeps one shared, lazily created cache of symbol images that have been tinted and scaled to a
 * given height. CreateScaledImage looks up a key built from path, colors and height. On a miss it
 * loads and tints the file, scales it with D2DUtility and stores the result. A missing file stores
 * a placeholder metafile instead, so that file is not read again for that key. Lookups, inserts
 * and Clear lock the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.D3DBase;


namespace BriteMex.Plugin.Aud.UI
{
    class ScaledSymbolCache
    {
        protected ScaledSymbolCache()      
        {
        }

        public static ScaledSymbolCache Instance()
        {
            if (instance == null)
                instance = new ScaledSymbolCache();
            return instance;
        }

        // Scales the image to the supplied height parameter
        // Used to normalize difference in supplied symbol image sizes
        // into a common standard for display in the chart
        public Image CreateScaledImage(string fullPath, 
            Color symColor, int height, Color backColor)
        {
            Image img;
            // The parts are joined without separators, e.g. "s.emf" + -16777216 + "12" + -1 gives
            // "s.emf-1677721612-1".
            String key = fullPath + symColor.ToArgb() +
                         height.ToString() + backColor.ToArgb();

            lock (scaledSymbols)
            {
                if (!scaledSymbols.TryGetValue(key, out img))
                {
                    try
                    {
                        img =
                            D2DUtility.ScaleBitmap(
                            SymbolAppearance.CreateImageFromFile(fullPath, symColor),
                            height, backColor, Color.FromKnownColor(KnownColor.White));

                    }
                    catch (FileNotFoundException)
                    {
                        // Only a missing file is handled here; any other exception leaves the
                        // cache unchanged and reaches the caller.
                        img = SymbolAppearance.CreateUnsupportedMetafile();

                    }
                    scaledSymbols.Add(key, img);
                }


            }
            return img;
        }

        public void Clear()
        {
            lock (scaledSymbols)
            {
                // After this, each request rebuilds its image from file.
                scaledSymbols.Clear();
            }
        }

        private static ScaledSymbolCache instance;
        /// <summary>
        /// 300 is only the starting capacity; the dictionary grows beyond it.
        /// </summary>
        private Dictionary<string, Image> scaledSymbols = new Dictionary<string, Image>(300);
    }
}
