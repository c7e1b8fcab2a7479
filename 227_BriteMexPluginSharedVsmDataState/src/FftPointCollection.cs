/*
 * Keeps a growable list of boxed Int32 values, filled from an array, one at a time, or from a
 * BaseFftCurve; reads past the end give 0 and writes past the end pad with zeros.
 */
using System;
using System.Collections;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public class FftPointCollection : System.Collections.CollectionBase
    {
        public FftPointCollection()
        {
        }

        public FftPointCollection(Int32 [] values)
        {
            InnerList.Clear();
            for (int i = 0; i < values.Length; ++i)
            {
                InnerList.Add(values[i]);
            }
        }

        public bool Valid
        {
            get { return (InnerList.Count > 0); }
        }

        public Int32 this[Int32 index]
        {
            get
            {
                // Only the upper bound is checked; a negative index still throws from the inner
                // ArrayList.
                if (index < InnerList.Count)
                {
                    return (Int32)InnerList[index];
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                // Example: with 2 entries, setting index 4 adds zeros at 2, 3 and 4, then
                // overwrites 4, leaving 5 entries.
                while (index >= InnerList.Count)
                {
                    InnerList.Add(0);
                }

                InnerList[index] = value;
            }
        }

        public Int32 Add(Int32 value)
        {
            return InnerList.Add(value);
        }

		public void InitializeCurve(BriteMex.Modules.FftCurve.Interface.BaseFftCurve initialCurve)
		{
            lock (this)
            {
                InnerList.Clear();
                // A null curve leaves the collection empty, so Valid turns false.
                if ((object)initialCurve != null) for (Int32 i = 0; i < initialCurve.Length; ++i)
                {
                    InnerList.Add(initialCurve[i]);
                }
            }
        }
    }
}
