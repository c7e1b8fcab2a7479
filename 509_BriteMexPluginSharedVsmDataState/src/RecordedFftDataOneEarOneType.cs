using System;
using System.Collections;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	/// <summary>
	/// Summary description for RecordedFftDataOneEar.
	/// </summary>
	public class RecordedFftDataOneEarOneType : IRecordedFftDataOneEarOneType, ICloneable
	{
		internal delegate void RecordedDataChangedEventHandler(object sender, EventArgs e);

		#region fields

		/// <summary>
		/// Keys are DateTime time slots, so the list stays sorted oldest first; a slot may hold
		/// null, meaning only the other ear has a valid curve at that time.
		/// </summary>
		SortedList fftcurvecollection = new SortedList();
		RecordedFftDataOneEarOneType otherEar; 
        LiveFftCurves liveData;
        int maxcurves;
        CurveLegendHandler legendHandler;
        
		#endregion  fields

		#region properties

        /// <summary>
        /// Returns true when the maximum number of recorded curves is reached for this ear.
        /// </summary>
        /// <returns></returns>
        internal bool IsFull()
        {
            // Count includes null slots kept for the other ear, so a collection can report full
            // while holding fewer valid curves than maxcurves.
            return this.Count >= maxcurves;
        }

        /// <summary>
        /// Allows maintaining two instances of this class and having them share other ears content
        /// valid states on this one object will be set by copying the content.
        /// This method also resets the state of the other ear
        /// So it is safe to set a curve to be invalid (set to null) and ask the other ear for it.
        /// 
        /// The drawing code can just ask like:
        /// check1: this one for valid state
        /// if invalid ask other ear.
        /// if valid is invalid then ask one ear to render both ears.				
        /// </summary>
        internal RecordedFftDataOneEarOneType OtherEar
        {
            get
            {
                return otherEar;
            }
            set
            {
                otherEar = value;
            }
        }

        #endregion

        internal event RecordedDataChangedEventHandler RecordedDataChanged;

        #region constructor and destructor
        /// <param name="liveData">In this collection the live data set will be copied to be stored in this
		/// collection</param>
		internal RecordedFftDataOneEarOneType(LiveFftCurves liveData, int maxCurves, CurveLegendHandler legendHandler)
        {
            this.maxcurves = maxCurves;
            this.liveData = liveData;
            this.legendHandler = legendHandler;
		}
		#endregion

		/// <summary>
		/// Removes all data and replaces it with the incoming data.
		/// </summary>
		/// <param name="initData"></param>
		internal void Initialize(RecordedFftDataOneEarOneType initData)
		{
			// Assume the ear is already removed when this method is called
			if (this.otherEar == null)
			{
				// Remove all other ear data
				this.RemoveAllCurves();
				for (int i = 0; i < initData.Count; i++)
				{
					// Null check in case initData contains nulls
					if( initData[i] != null )
					{
						FftCurves curves = initData[i];
						this.Add(curves, curves.Legend.Timestamp, false);
					}
				}

			}
			else
			{
				// This is rather complicated code but the business it handles is complicated.
				// There might occur data sharing that has to be synchronized by both ears
				for (int i = this.Count - 1; i >= 0 ; i--)
				{
					// The loop runs from the end because RemoveCurve and Add change the list while
					// it is walked; going backwards keeps the remaining indices valid.
					FftCurves curves = this[i];
					if (curves != null)
					{
						// There are valid data in this slot
						// We need to remove it or replace it  
						this.RemoveCurve(curves.Legend.Timestamp);
						// There might have been shared valid data in the other ear
						if (this.otherEar.GetCurves(curves.Legend.Timestamp) != null)
						{
							// Shared valid data, this should replace the shared one
							this.Add(null, curves.Legend.Timestamp, false);
						}
						else
						{
							// No shared invalid data, 
							// This data should be removed from the other ear here.
							this.otherEar.UnconditionalRemove(curves.Legend.Timestamp);
						}

					}
				}
				// Copy the new data into this one.
                for (int i = 0; i < initData.Count; i++)
                {
                    // Null check in case initData contains nulls
                    if( initData[i] != null )
                    {
                        FftCurves curves = initData[i];
                        this.Add(curves, curves.Legend.Timestamp, false);
                    }
                }
				// Invalidate grids	
				this.OnRecordedDataChanged();
			}
		}

	
		/// <summary>
		/// This method remove a curve for straight away
		/// It does not check if there is any curves that must be removed in the
		/// other ear as well.
		/// </summary>
		/// <param name="time"></param>
		internal void UnconditionalRemove(DateTime time)
		{
			this.fftcurvecollection.Remove(time);
		}

		// add some recordings


		/// <summary>
		/// Saves live data from the live data pointer given to the constructor.
		/// It might share the data with the other ear
		/// </summary>
		/// <param name="snapshot">True to make a snapshot curve otherwize if false shows live changes</param>
		internal void Add(FftCurves curves, DateTime timeStamp, bool snapshot)
		{
			// The incoming curves are always cloned, so later changes to the caller's object, such
			// as live data, do not reach the stored copy.
			FftCurves snapshotted = null;
			if (curves != null)
			{
				snapshotted = (FftCurves)curves.Clone();
				if (snapshot)
				{
					// Make a snapshot copy of the data
					BaseFftCurve average = snapshotted.AverageCurve;
					BaseFftCurve peak = snapshotted.PeakCurve;
					// Copy the average curve to the peak curve
					for (int i = 0; i < peak.Length; i++)
					{
						// A snapshot makes the peak curve equal to the average curve in the clone;
						// the caller's curves are left unchanged.
						peak[i] = average[i];
					}
				}
			}
			if (otherEar == null)
			{
				// This is no other ear to handle
				// Just save the data here if the data is possible to save
				if (snapshotted != null)
				{
					this.fftcurvecollection[timeStamp] = snapshotted;
				}
			}
			else
			{
				// A null from the other ear must not overwrite a slot already present here,
				// whether that slot is valid or null, or a valid curve would be lost.
				if (curves == null && this.fftcurvecollection.ContainsKey(timeStamp))
				{
					// Donot remove a shared item
					return;
				}
				else
				{
					FftCurves shared = this.OtherEar.GetCurves(timeStamp);
					FftCurves saveThis = snapshotted;
					if (saveThis != null)
					{
						if (saveThis.Legend == null)
						{
							// A curve with no legend gets a new one that may depend on the other
							// ear's curve at the same time; an existing legend is registered so
							// the handler tracks it.
							saveThis.Legend = legendHandler.GetLegend(timeStamp, saveThis, shared);
						}
						else
						{
							saveThis.Legend = legendHandler.RegisterLegend(saveThis.Legend);
						}
					}
					this.fftcurvecollection[timeStamp] = saveThis;
					if (shared == null)
					{
						// Gives the other ear a null placeholder at the same time slot, so both
						// ears keep matching keys and the same index lines up left and right. The
						// other ear's Add returns early if it already has that key.
						this.OtherEar.Add(null, timeStamp, false);
					}
					this.OnRecordedDataChanged();
				}
			}

		}

		/// <summary>
		/// Returns if any of the stored curves is valid.
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			// Null placeholders do not count, so a collection that holds only slots shared with
			// the other ear is empty.
			return ValidCount == 0;
		}

		internal int ValidCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < this.fftcurvecollection.Count; i++)
				{
					if (this.fftcurvecollection.GetByIndex(i) != null)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Returns the number of stored FFT curves.
		/// </summary>
		public int Count
		{
			get
			{
				return this.fftcurvecollection.Count;
			}
		}

		/// <summary>
		/// Add a snapshot of all the available live-curves.
		/// </summary>
		/// <param name="snapshot">true to make a copy on the live data when saving the data.
		/// Passing false will result in: after the save does any changes to the live data
		/// will also cause the saved data to change.</param>
		/// <returns>true if all the space in the saving list are full.</returns>
		public bool SaveLiveData(bool snapshot)
		{
			// DateTime.Now is the key, so two saves within the clock's resolution fall into one
			// slot and the second replaces the first.
			this.Add(this.liveData, DateTime.Now, snapshot);
			return this.IsFull();
		}

		/// <summary>
		/// Returns the curves saved in the collection for a specified index, the last added curves has the
		/// index 0, and the last curves has the index count - 1.
		/// </summary>
		/// <param name="index"></param>
		/// <returns>A valid curves collection or null if the collection contains an invalid (empty) curves </returns>
		public FftCurves this[int index]
		{
			get
			{
				if (index >= 0 && index < this.fftcurvecollection.Count)
				{
					// The index is reversed so that 0 is the newest slot; with 6 slots, index 0
					// reads position 5 and index 5 reads position 0.
					return (FftCurves)this.fftcurvecollection.GetByIndex(this.fftcurvecollection.Count - index - 1);
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Removes all curves from the recording memory.
		/// </summary>
		public void RemoveAllCurves()
		{
			if (this.otherEar == null)
			{
				// No other ear to handle just remove all
				this.fftcurvecollection.Clear();
			}
			else
			{
				// Remove all curves by removing them one by one
				int orig_count = this.fftcurvecollection.Count;
				// Keys are taken from the end on each pass because RemoveCurve may remove the slot
				// or leave a null in it; orig_count bounds the loop at the starting size.
				for (int i = 0; i < orig_count; i++)
				{
					this.RemoveCurve((DateTime)this.fftcurvecollection.GetKey(orig_count - i - 1));
				}
				this.OnRecordedDataChanged();
			}
		}

		/// <summary>
		/// Removes a stored curves object for a specified timestamp from the collection.
		/// </summary>
		/// <param name="time"></param>
		public void RemoveCurve(DateTime time)
		{
			if (this.otherEar == null)
			{
				// No other ear to handle just remove this one
				this.fftcurvecollection.Remove(time);
			}
			else
			{
				// There is an other ear to handle.
				// If there is an other valid curve in the same timeslot that must be invalidated,
				// If both valid curves are removed then both should be removed.
				// The code have to check both ears for data
				FftCurves thisEonetype = (FftCurves)this.fftcurvecollection[time];
				// A slot that is missing or already null is left alone, so the other ear's valid
				// curve at that time survives.
				if (thisEonetype == null)
				{
					return;
				}
				else
				{
					// OK, there is some curves to handle
					FftCurves otherEonetype = this.otherEar.GetCurves(time);
					// Removed first and then put back as null below, so the time slot stays
					// present for the other ear's still valid curve.
					this.fftcurvecollection.Remove(time);
					if (otherEonetype == null)
					{
						// no other ear to handle remove also that container
						this.otherEar.UnconditionalRemove(time);
						this.legendHandler.ReleaseLegend(thisEonetype.Legend);
						OnRecordedDataChanged();
					}
					else
					{
						// Must set to null now
						this.fftcurvecollection[time] = null;
					}
					// Once both ears are completely empty, legend numbering starts over.
					if (this.Count == 0 && this.otherEar.Count == 0)
					{
						// OK, this is the same as an empty, remove all legend text creator data.
						// The user likely press the clear button.
						legendHandler.ResetLegendCreator();
					}
				}
			}
		}

		internal FftCurves GetCurves(DateTime timeStamp)
		{
			return (FftCurves)this.fftcurvecollection[timeStamp];
		}
		internal void RemoveOldCurve()
		{
			// Empty collection: there is nothing to remove, so return.
			if (fftcurvecollection.Count == 0)
			{
				// Removed all curves for some reason. Just return and keep the silly guy alive
				return;
			}
			for (int i = 0; i < fftcurvecollection.Count; i++)
			{
    			// Removes the oldest valid curve only; null placeholders are skipped because they
    			// belong to the other ear's curves.
    			if (this.fftcurvecollection.GetByIndex(i) != null)
				{
					DateTime t = (DateTime)this.fftcurvecollection.GetKey(i);
					this.RemoveCurve(t);
					return;
				}
			}
		}

		private void OnRecordedDataChanged()
		{
			if (this.RecordedDataChanged != null)
			{
				this.RecordedDataChanged(this, EventArgs.Empty);
			}
		}


		#region ICloneable Members

		public object Clone()
		{
			// MemberwiseClone would share the list and the other-ear link; both are replaced
			// below.
			RecordedFftDataOneEarOneType newEar = (RecordedFftDataOneEarOneType)this.MemberwiseClone();			
			// Same object, necessary to avoid recursive loop
			newEar.otherEar = null;
			// The copied list still holds the same FftCurves objects; Initialize then refills it
			// with fresh clones through Add, with no other ear attached.
			newEar.fftcurvecollection = (System.Collections.SortedList)this.fftcurvecollection.Clone();
			newEar.Initialize(this);
			return newEar;
		}

		#endregion

	    IFftCurves IRecordedFftDataOneEarOneType.this[int index]
	    {
	        get { return this[index]; }
	    }
	}
}
