/*
 * Holds the view-model data for a speech table made of Right, Left and Binaural rows, each row
 * carrying SDT, SRT, MCL and UCL points. The container constructor creates all three rows, so its
 * HasData can call each row directly. That method reports true once any row has a point with a
 * non-empty intensity level. Every property is stored in the base class's named value store under
 * a key string that matches the property name in both its getter and setter.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableSdtSrt
{
    using NorsaVel.WpfMvvm;
    
    public class SpeechTableSdtSrtData : ViewModelBase
    {
        #region Properties

        #region Right

        public SpeechTableSdtSrtRowItem Right
        {
            get
            {
                return this.GetValue<SpeechTableSdtSrtRowItem>("Right");
            }
            set
            {
                this.SetValue<SpeechTableSdtSrtRowItem>("Right", value);
            }
        }

        #endregion

        #region Left

        public SpeechTableSdtSrtRowItem Left
        {
            get
            {
                return this.GetValue<SpeechTableSdtSrtRowItem>("Left");
            }
            set
            {
                this.SetValue<SpeechTableSdtSrtRowItem>("Left", value);
            }
        }

        #endregion

        #region Binaural

        public SpeechTableSdtSrtRowItem Binaural
        {
            get
            {
                return this.GetValue<SpeechTableSdtSrtRowItem>("Binaural");
            }
            set
            {
                this.SetValue<SpeechTableSdtSrtRowItem>("Binaural", value);
            }
        }

        #endregion

        #endregion

        #region Constructor

        public SpeechTableSdtSrtData()
        {
            // The container's HasData calls each row without a null check, so these rows must stay
            // non-null after construction.
            this.Right = new SpeechTableSdtSrtRowItem();
            this.Left = new SpeechTableSdtSrtRowItem();
            this.Binaural = new SpeechTableSdtSrtRowItem();
        }

        #endregion

        #region Methods

        public bool HasData()
        {
            // Short-circuits in order: Left is queried only if Right has no data, and Binaural
            // only if neither Right nor Left has any.
            if (this.Right.HasData() || this.Left.HasData() || this.Binaural.HasData())
            {
                return true;
            }

            return false;
        }

        #endregion
    }

    /// <summary>
    /// One table row; any of its four points may be null, and its HasData treats a null point as
    /// empty.
    /// </summary>
    public class SpeechTableSdtSrtRowItem : ViewModelBase
    {
        #region Properties

        #region SDT

        public SpeechPointHelper SDT
        {
            get
            {
                return this.GetValue<SpeechPointHelper>("SDT");
            }
            set
            {
                this.SetValue<SpeechPointHelper>("SDT", value);
            }
        }

        #endregion

        #region SRT

        public SpeechPointHelper SRT
        {
            get
            {
                return this.GetValue<SpeechPointHelper>("SRT");
            }
            set
            {
                this.SetValue<SpeechPointHelper>("SRT", value);
            }
        }

        #endregion

        #region MCL

        public SpeechPointHelper MCL
        {
            get
            {
                return this.GetValue<SpeechPointHelper>("MCL");
            }
            set
            {
                this.SetValue<SpeechPointHelper>("MCL", value);
            }
        }
        #endregion
        #region UCL

        public SpeechPointHelper UCL
        {
            get
            {
                return this.GetValue<SpeechPointHelper>("UCL");
            }
            set
            {
                this.SetValue<SpeechPointHelper>("UCL", value);
            }
        }

        #endregion

        #endregion

        #region Methods

        public bool HasData()
        {
            // SDT and SRT count if either Intensity or MaskingIntensity has a level, while UCL and
            // MCL look only at Intensity. For example, an SRT whose Intensity.Level is null but
            // whose MaskingIntensity.Level is "40" gives true, whereas the same masking level on
            // MCL alone gives false.
            if ((this.SDT != null && (this.HasValidIntensityValue(this.SDT.Intensity) || this.HasValidIntensityValue(this.SDT.MaskingIntensity))) ||
                (this.SRT != null && (this.HasValidIntensityValue(this.SRT.Intensity) || this.HasValidIntensityValue(this.SRT.MaskingIntensity))) ||
                ((this.UCL != null && this.HasValidIntensityValue(this.UCL.Intensity)) || (this.MCL != null && this.HasValidIntensityValue(this.MCL.Intensity))))
            {
                return true;
            }

            return false;
        }

        private bool HasValidIntensityValue(IntensityHelper intensity)
        {
            // A whitespace-only level such as " " still counts as data, because
            // string.IsNullOrEmpty does not trim.
            if (intensity != null && !string.IsNullOrEmpty(intensity.Level))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
