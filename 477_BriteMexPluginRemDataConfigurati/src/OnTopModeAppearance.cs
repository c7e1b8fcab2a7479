/*
 * Holds the size, position and visibility of one on-top mode window, and lets serialization skip
 * it while it still matches a built-in default. The constructor builds a default WindowAppearance
 * sized 200 by 400 and a separate live one seeded from it. Callers read and update only the live
 * one through MainWindowAppearance, which hands values to the existing instance rather than
 * swapping it. ShouldSerializeMainWindowAppearance compares the live and default appearances field
 * by field.
 */
using System.Drawing;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class OnTopModeAppearance
    {
        /// <summary>
        /// Live instance, created once in the constructor and never replaced, so a reference
        /// obtained from the getter keeps reflecting later updates.
        /// </summary>
        private WindowAppearance mainWindowAppearance;
        private WindowAppearance mainWindowAppearanceDefault;


        public OnTopModeAppearance()
        {
            // save a default value for future serialization handling
            mainWindowAppearanceDefault = new WindowAppearance();
            mainWindowAppearanceDefault.Size = new Size(200,400);
            // to live usage, we reuse the size but not the position (because we will not be allowed to set the position (private setter))
            mainWindowAppearance = new WindowAppearance();
            // The live appearance is a separate object filled value by value, so edits to it never
            // touch the default it is later compared against.
            mainWindowAppearance.Size = new Size(mainWindowAppearanceDefault.Size.Width, mainWindowAppearanceDefault.Size.Height);
            mainWindowAppearance.UpperLeftCorner = new System.Drawing.Point(mainWindowAppearanceDefault.UpperLeftCorner.X, mainWindowAppearanceDefault.UpperLeftCorner.Y);
            mainWindowAppearance.Visible = mainWindowAppearanceDefault.Visible;
        }


        internal void Initialize(OnTopModeAppearance initialObject)
        {
            MainWindowAppearance = initialObject.MainWindowAppearance;
        }


        [System.ComponentModel.Browsable(false)]
        public WindowAppearance MainWindowAppearance
        {
            get { return mainWindowAppearance; }
            set { mainWindowAppearance.Initialize(value); }
        }

        public bool ShouldSerializeMainWindowAppearance()
        {
            // Returns false only when height, width, corner X, corner Y and visibility all equal
            // the default. For example, a window moved but still 200 by 400 returns true and is
            // written.
            if (mainWindowAppearance.Size.Height == mainWindowAppearanceDefault.Size.Height)
            {
                if (mainWindowAppearance.Size.Width == mainWindowAppearanceDefault.Size.Width)
                {
                    if (mainWindowAppearance.UpperLeftCorner.X == mainWindowAppearanceDefault.UpperLeftCorner.X)
                        {
                            if (mainWindowAppearance.UpperLeftCorner.Y == mainWindowAppearanceDefault.UpperLeftCorner.Y)
                            {
                                if (mainWindowAppearance.Visible == mainWindowAppearanceDefault.Visible)
                                {
                                    return false;
                                }
                            }
                        }
                }
            }
            return true; 
        }
    }
}
