/*
 * VuData is a mutable holder for left and right VU readings, their peaks and the valid ears;
 * VuEventArgs snapshots only the two current readings for an event.
 */
using System;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public class VuEventArgs : EventArgs
    {
        private readonly int vuLeft;
        private readonly int vuRight;

        public VuEventArgs(VuData vuData)
        {
            // Values are copied here, so later changes to the VuData do not reach the event args;
            // a null vuData throws NullReferenceException.
            vuLeft = vuData.VuLeft;
            vuRight = vuData.VuRight;
        }

        public int VuLeft
        {
            get { return vuLeft; }
        }

        public int VuRight
        {
            get { return vuRight; }
        }
    }

    public class VuData
    {
        #region Private Data
        private int vuLeft;
		private int vuRight;
		private int vuPeakLeft;
		private int vuPeakRight;
        private EarStates validEars;
		#endregion

		#region Public Properties
		public int VuLeft
		{
			get {return vuLeft;}
			set {vuLeft = value;}
		}

		public int VuRight
		{
			get {return vuRight;}
			set {vuRight = value;}
		}

		public int VuPeakLeft
		{
			get {return vuPeakLeft;}
			set {vuPeakLeft = value;}
		}

		public int VuPeakRight
		{
			get {return vuPeakRight;}
			set {vuPeakRight = value;}
		}

        /// <summary>
        /// Not carried into VuEventArgs, so receivers of that event learn nothing about ear
        /// validity.
        /// </summary>
        public  EarStates ValidEars  
        {
            get {return validEars;}
            set {validEars = value;}
        }
		#endregion
	}
}
