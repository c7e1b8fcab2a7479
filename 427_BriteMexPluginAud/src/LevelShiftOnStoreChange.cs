/*
 * Splits one LevelShiftOnStore value into two read-only parts: a signed level, and whether that
 * level is applied as a fixed or a relative shift. The constructor does all the work once, filling
 * both fields from a single switch, and the getters only return them. Level holds ten times the
 * number in the case name, so Plus15dBFixed yields 150.
 */
namespace BriteMex.Plugin.Aud
{
    public class LevelShiftOnStoreChange
    {
        /// <summary>
        /// Stays 0 if the constructor receives a value the switch does not list; short easily holds
        /// the widest value produced, 500.
        /// </summary>
        private short level;
        public short Level
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// Likewise keeps the default value of the LevelChange type when the input is not one of
        /// the listed cases.
        /// </summary>
        private LevelChange levelChange;
        public LevelChange LevelChange
        {
            get
            {
                return levelChange;
            }
        }

        /// <summary>
        /// No other code writes the fields, so an instance never changes after this call.
        /// </summary>
        public LevelShiftOnStoreChange(LevelShiftOnStore levelShiftOnStore)
        {
            SplitUpLevelShift(levelShiftOnStore);
        }

        /// <summary>
        /// Each case sets both fields and none falls through. An unlisted value matches no case and
        /// leaves both fields untouched.
        /// </summary>
        private void SplitUpLevelShift(LevelShiftOnStore levelShiftOnStore)
        {
            switch (levelShiftOnStore)
            {
                // Fixed cases run from Minus10dBFixed to Plus50dBFixed in steps of 5 in the name,
                // giving levels -100 through 500 in steps of 50.
                case LevelShiftOnStore.Minus10dBFixed:
                    level = -100;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Minus5dBFixed:
                    level = -50;
                    levelChange = LevelChange.Fixed;
                    break;
                // Plus0dBFixed and Plus0dBRelative both give level 0 and differ only in
                // LevelChange.
                case LevelShiftOnStore.Plus0dBFixed:
                    level = 0;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus5dBFixed:
                    level = 50;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus10dBFixed:
                    level = 100;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus15dBFixed:
                    level = 150;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus20dBFixed:
                    level = 200;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus25dBFixed:
                    level = 250;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus30dBFixed:
                    level = 300;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus35dBFixed:
                    level = 350;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus40dBFixed:
                    level = 400;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus45dBFixed:
                    level = 450;
                    levelChange = LevelChange.Fixed;
                    break;
                case LevelShiftOnStore.Plus50dBFixed:
                    level = 500;
                    levelChange = LevelChange.Fixed;
                    break;
                // Relative cases are symmetric, from Minus30dBRelative to Plus30dBRelative, giving
                // levels -300 through 300. There is no Relative case above 30 and no Fixed case
                // below -10.
                case LevelShiftOnStore.Minus30dBRelative:
                    level = -300;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Minus25dBRelative:
                    level = -250;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Minus20dBRelative:
                    level = -200;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Minus15dBRelative:
                    level = -150;
                    levelChange = LevelChange.Relative;
                    break;
                // Example: Minus10dBRelative gives -100, the same level as Minus10dBFixed, so only
                // LevelChange tells them apart.
                case LevelShiftOnStore.Minus10dBRelative:
                    level = -100;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Minus5dBRelative:
                    level = -50;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Plus0dBRelative:
                    level = 0;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Plus5dBRelative:
                    level = 50;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Plus10dBRelative:
                    level = 100;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Plus15dBRelative:
                    level = 150;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Plus20dBRelative:
                    level = 200;
                    levelChange = LevelChange.Relative;
                    break;
                case LevelShiftOnStore.Plus25dBRelative:
                    level = 250;
                    levelChange = LevelChange.Relative;
                    break;
                // Plus30dBRelative is the highest Relative case; Plus35 and above exist only as
                // Fixed.
                case LevelShiftOnStore.Plus30dBRelative:
                    level = 300;
                    levelChange = LevelChange.Relative;
                    break;
            }
        }
    }
}
