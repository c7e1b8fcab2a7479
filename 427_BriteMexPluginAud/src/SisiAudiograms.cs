/*
 * Holds one lazily created SISI audiogram per ear and reaches each through an indexer keyed by
 * ear.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Plugin.Aud
{
    public class SisiAudiograms : ICloneable
    {
        private SisiAudiogram _left;
        private SisiAudiogram _right;

        public SisiAudiogram this[EarStates earStates]
        {
            get
            {
                // Ear values other than LeftEar and RightEar read as null and are ignored on
                // write.
                if (earStates == EarStates.LeftEar)
                    return Left;
                if (earStates == EarStates.RightEar)
                    return Right;
                return null;
            }
            set
            {
                if (earStates == EarStates.LeftEar)
                    Left = value;
                else if (earStates == EarStates.RightEar)
                    Right = value;
            }
        }

        private SisiAudiogram Left
        {
            // Reading a side creates an empty audiogram the first time, so evaluating IsEmpty
            // creates both sides.
            get { return _left ?? (_left = new SisiAudiogram()); }
            set { _left = value; }
        }

        private SisiAudiogram Right
        {
            get { return _right ?? (_right = new SisiAudiogram()); }
            set { _right = value; }
        }

        public bool IsEmpty => Right.IsEmpty && Left.IsEmpty;

        public object Clone()
        {
            // Only sides that already exist are deep-cloned; a null side stays null in the copy
            // and is created there on its own when first read.
            var clone = (SisiAudiograms)MemberwiseClone();

            if (_left != null)
                clone.Left = (SisiAudiogram)_left.Clone();

            if (_right != null)
                clone._right = (SisiAudiogram)_right.Clone();

            return clone;
        }
    }
}
