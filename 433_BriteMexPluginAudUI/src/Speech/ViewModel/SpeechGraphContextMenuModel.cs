/*
 * Holds the items of a speech graph context menu and the item currently selected. Replacing either
 * the whole collection or the selection raises a property-change notification.
 */
using System.Collections.ObjectModel;
using NorsaVel.WpfMvvm;
#region Namespaces


#endregion

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
	public class SpeechGraphContextMenuModel : ViewModelBase
	{
		private SpeechGraphContextMenupoint selectedPoint;
		private ObservableCollection<SpeechGraphContextMenupoint> contextMenuPoints = new ObservableCollection<SpeechGraphContextMenupoint>();
		public ObservableCollection<SpeechGraphContextMenupoint> ContextMenuPoints
		{
			get { return contextMenuPoints; }
			set
			{
				contextMenuPoints = value;
				RaisePropertyChanged("ContextMenuPoints");
			}
		}

		public SpeechGraphContextMenupoint SelectedPoint
		{
			get { return selectedPoint; }
			set
			{
				selectedPoint = value;
				RaisePropertyChanged("SelectedPoint");
			}
		}
	}
}
