using System.ComponentModel;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// One row of the QuickSIN result table: the stored test's ear, test type, number of lists,
	/// rounded SNR loss, category and comment. RowNumber is fixed when the row is made.
	/// </summary>
	public class TableItem : INotifyPropertyChanged
	{
		private bool isSelected;
		private bool hasData;
		private EarStates ear = EarStates.None;
		private string testType;
		private int? lists;
		private int? snrLoss;
		private string category = "";
		private string comments = "";

		public event PropertyChangedEventHandler PropertyChanged;

		public int RowNumber { get; internal set; }

		public bool IsSelected
		{
			get { return isSelected; }
			set { if (isSelected != value) { isSelected = value; OnPropertyChanged("IsSelected"); } }
		}

		public bool HasData
		{
			get { return hasData; }
			set
			{
				if (hasData == value)
					return;
				hasData = value;
				OnPropertyChanged("HasData");
				OnPropertyChanged("CommentCanBeEdited");
			}
		}

		/// <summary>
		/// Comments are edited on rows with a test, and not while a test is underway.
		/// </summary>
		public bool CommentCanBeEdited
		{
			get { return hasData && !WPFQuickSINView.IsATestUnderway; }
		}

		internal void PossiblyChangeCommentCanBeEdited()
		{
			OnPropertyChanged("CommentCanBeEdited");
		}

		public EarStates Ear
		{
			get { return ear; }
			set { ear = value; OnPropertyChanged("Ear"); }
		}

		public string TestType
		{
			get { return testType; }
			set { testType = value; OnPropertyChanged("TestType"); }
		}

		public int? Lists
		{
			get { return lists; }
			set { lists = value; OnPropertyChanged("Lists"); }
		}

		public int? SnrLoss
		{
			get { return snrLoss; }
			set { snrLoss = value; OnPropertyChanged("SnrLoss"); }
		}

		public string Category
		{
			get { return category; }
			set { category = value; OnPropertyChanged("Category"); }
		}

		/// <summary>
		/// Written by the comment box on every keystroke; the table reports it when the box is
		/// left.
		/// </summary>
		public string Comments
		{
			get { return comments; }
			set { comments = value; OnPropertyChanged("Comments"); }
		}

		/// <summary>
		/// Empties the row; RowNumber and the selection stay.
		/// </summary>
		public void Clear()
		{
			Ear = EarStates.None;
			TestType = null;
			Lists = null;
			SnrLoss = null;
			Category = "";
			Comments = "";
			HasData = false;
		}

		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
	}
}
