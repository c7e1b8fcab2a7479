/*
 * Holds the per-row data for the lip-reading table and a converter that turns the ear value into
 * display text. Each LipReadTableItem raises PropertyChanged so that bound cells refresh. Its
 * derived CommentCanBeEdited flag combines HasData, TestDate, IsPartOfCurrentAudiogram and the
 * view-wide test-running state, and it is raised whenever a setter flips it. TableItemsCollection
 * is an ObservableCollection, so adding or removing rows updates the list.
 */
namespace BriteMex.Plugin.Aud.UI.LipRead
{
    using BriteMex.Data.Audiogram.Aud200_8;
    using BriteMex.Plugin.Aud;
    using BriteMex.Plugin;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System;
    using System.Windows.Data;
    using System.Globalization;

    /// <summary>
    /// One-way converter; each EarStates value shows the string configured for it, and a value with
    /// no string configured passes through unchanged.
    /// </summary>
    public class LipReadTableItemEarStateToStringConveter : IValueConverter
    {
        public String Undefined { get; set; }
        public String None { get; set; }
        public String Left { get; set; }
        public String Right { get; set; }
        public String Both { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be an EarStates, or the cast throws.
            var eartate = (EarStates)value;

            if (Undefined != null && eartate == EarStates.Undefined)
            {
                return Undefined;
            }
            if (None != null && eartate == EarStates.None)
            {
                return None;
            }
            if (Left != null && eartate == EarStates.Left)
            {
                return Left;
            }
            if (Right != null && eartate == EarStates.Right)
            {
                return Right;
            }
            if (Both != null && eartate == EarStates.Both)
            {
                return Both;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Edits are never converted back; the binding is meant to be display only.
            return null;
        }
    }

    
    #region TableItemsCollection
    public class TableItemsCollection : ObservableCollection<LipReadTableItem>
    {
        public TableItemsCollection()
        {
        }
    }
    #endregion

    #region LipReadTableItem class
    public class LipReadTableItem : INotifyPropertyChanged
    {
        #region private fields
        private Boolean isSelected;
        private Int32 rowNumber;
        private EarStates ear;
        private String category = "";
        private String comments = "";
        private Int32? percentageScore;
        private Tuple<Int16, Int16> stimulusAndMasking;
        private DateTime testDate;
        private Boolean hasData;
        private Boolean isPartOfCurrentAudiogram;
        private String listNameShort;
        private Int16? lipReadSnr;
        #endregion

        #region methods
        /// <summary>
        /// Blanks every field except RowNumber and IsPartOfCurrentAudiogram; TestDate goes to its
        /// default, so a cleared row counts as old.
        /// </summary>
        public void Clear()
        {
            IsSelected = false;
            Ear = EarStates.None;
            PercentageScore = null;
            ListNameShort = null;
            Category = "";
            Comments = "";
            HasData = false;
            StimulusAndMasking = null;
            LipReadSnr = null;
            TestDate = default(DateTime); 
        }
        #endregion

        #region public fields and properties
        public Int32 RowNumber
        {
            get { return rowNumber; }
            internal set { rowNumber = value; }
        }

        public Boolean IsSelected
        {
            get { return isSelected; }
            set
            {
                // Raises the event only on a real change, so setting the same value again causes
                // no refresh.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public Boolean HasData
        {
            get { return hasData; }
            set
            {
                if (hasData != value)
                {
                    // Takes a snapshot of the derived flag before the change, so that the event is
                    // raised only when the flag actually flips.
                    var commentcanbeeditedbefore = CommentCanBeEdited; 
                    hasData = value;
                    
                    if (CommentCanBeEdited != commentcanbeeditedbefore)
                    {
                        OnPropertyChanged("CommentCanBeEdited");
                    }
                }
            }
        }

        public Boolean IsPartOfCurrentAudiogram
        {
            get { return isPartOfCurrentAudiogram; }
            set
            {
                if (isPartOfCurrentAudiogram != value)
                {
                    var commentcanbedeeditedbefore = CommentCanBeEdited;
                    isPartOfCurrentAudiogram = value;
                    
                    if (CommentCanBeEdited != commentcanbedeeditedbefore)
                    {
                        OnPropertyChanged("CommentCanBeEdited");
                    }
                }
            }
        }

        private Boolean IsOld
        {
            // Any test not from the current calendar day counts as old, including the default date
            // of a cleared row.
            get { return (TestDate.Date != DateTime.Today); } 
        }
        internal void PossiblyChangeCommentCanBeEdited()
        {
            OnPropertyChanged("CommentCanBeEdited"); 
        }

        public Boolean CommentCanBeEdited
        {
            // A comment is editable only for a row with data, tested today, belonging to the
            // current audiogram, and only while no test is running.
            get { return (hasData && !IsOld && IsPartOfCurrentAudiogram && !WpfLipReadView.IsATestUnderway); }
        }

        public EarStates Ear
        {
            get { return ear; }
            set
            {
                ear = value;
                OnPropertyChanged("Ear");
            }
        }

        public String ListNameShort
        {
            get { return listNameShort; }
            set
            {
                if (listNameShort != value)
                {
                    listNameShort = value;
                    OnPropertyChanged("ListNameShort");
                }
            }
        }

        public Int32? PercentageScore
        {
            get { return percentageScore; }
            set
            {
                percentageScore = value;
                OnPropertyChanged("PercentageScore");
            }
        }

        public String Category
        {
            get { return category; }
            set
            {
                category = value;
                OnPropertyChanged("Category");
            }
        }

        public String Comments
        {
            get { return comments; }
            set
            {
                comments = value;
                OnPropertyChanged("Comments");
            }
        }

        /// <summary>
        /// Item1 holds the stimulus intensity and Item2 the masking intensity, which is 0 when
        /// unmasked; null on a cleared row.
        /// </summary>
        public Tuple<Int16, Int16> StimulusAndMasking
        {
            get { return stimulusAndMasking; }
            set
            {
                stimulusAndMasking = value;
                OnPropertyChanged("StimulusAndMasking");
            }
        }

        public Int16? LipReadSnr
        {
            get { return lipReadSnr; }
            set
            {
                this.lipReadSnr = value.From_NullableUndefInt_To_Nullable();
                OnPropertyChanged("LipReadSnr");
            }
        }

        public DateTime TestDate
        {
            get { return testDate; }
            set
            {
                if (testDate != value) 
                {
                    // Changing the date can move the row between today and old, so the derived
                    // flag is checked again.
                    var commentcanbedeeditedbefore = CommentCanBeEdited;
                    testDate = value;
                    OnPropertyChanged("TestDate");        
                
                    if (CommentCanBeEdited != commentcanbedeeditedbefore)
                    {
                        OnPropertyChanged("CommentCanBeEdited");
                    }
                }
            }
        }
        #endregion

        #region public functions
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String name)
        {
            // Reads the handler once so that it cannot become null between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
    #endregion
}
