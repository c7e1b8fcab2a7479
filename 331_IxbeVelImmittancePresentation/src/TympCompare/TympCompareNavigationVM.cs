/*
 * Keeps two lists per ear: the tymp graphs offered for comparison and the graphs the user has
 * picked. It mirrors the picked lists into the compare controller. Clicking an offered graph
 * through TympGraphClickedCommand adds a copy to its ear's picked list. Any change to a picked
 * list, whether an add, a remove or a clear, runs one handler: it wires the new items, drops all
 * of that ear's tymps from the controller, re-adds every remaining item under ids built from one
 * shared timestamp and its position, and requests a preview update. Pruning removes picked graphs
 * whose model and curve are missing from a given model list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using System.Collections;
using IxbeVel.Immittance.UIElements.Tymp;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Immittance.Presentation.TympCompare
{
    public class TympcompareNavigationVM : ViewModelBase
    {
        private readonly ITympCompareController _tympCompareController;
        private readonly IGUIMessenger _messenger;

        public TympcompareNavigationVM(ITympCompareController tcController, IGUIMessenger messenger)
        {
            _tympCompareController = tcController;
            _messenger = messenger;
            // The setters are private, so these four instances live as long as the view model. The
            // change handlers below are attached to these exact instances.
            this.LeftSelectionCollection = new ObservableCollection<LTympGraphCompareElementVM>();
            this.RightSelectionCollection = new ObservableCollection<RTympGraphCompareElementVM>();
            this.LeftSelectedTympsCollection = new ObservableCollection<LTympGraphCompareElementVM>();
            this.RightSelectedTympsCollection = new ObservableCollection<RTympGraphCompareElementVM>();

            RightSelectedTympsCollection.CollectionChanged += SelectedTympsCollection_CollectionChanged;
            LeftSelectedTympsCollection.CollectionChanged += SelectedTympsCollection_CollectionChanged;

            // Bound to clicks on offered graphs. The clicked element arrives as the command
            // parameter.
            TympGraphClickedCommand = new DelegateCommand<TympGraphCompareElementVM>(AddToSelectedCollection);
        }

        /// <summary>
        /// Adds a new element built from the clicked one, so the picked list never holds the
        /// offered instance. Nothing checks for duplicates, so clicking the same graph twice adds
        /// two entries.
        /// </summary>
        private void AddToSelectedCollection(TympGraphCompareElementVM navigationElement)
        {
            if (navigationElement is RTympGraphCompareElementVM)
            {
                var source = (RTympGraphCompareElementVM)navigationElement;
                var item = new RTympGraphCompareElementVM(source);
                RightSelectedTympsCollection.Add(item);
            }
            else
            {
                var source = (LTympGraphCompareElementVM)navigationElement;
                var item = new LTympGraphCompareElementVM(source);
                LeftSelectedTympsCollection.Add(item);
            }
        }

        /// <summary>
        /// Shared by both picked lists. It resynchronises the whole ear rather than applying the
        /// single change, so adds, removes and clears all end in the same controller state.
        /// </summary>
        private void SelectedTympsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // A Clear raises a reset with no new items, and a Remove lists only old items, so only
            // adds reach this wiring.
            if (e.NewItems != null)
                UpdateViewModels(e.NewItems);

            // The ear is taken from the sender's element type, not from the event arguments.
            bool isLeft = sender is ObservableCollection<LTympGraphCompareElementVM>;

            // Removing first and re-adding everything keeps the controller's set equal to the
            // list's current contents and order.
            _tympCompareController.RemoveTymps(isLeft);

            //This sends a timeStamp for the graphs to allow each graph to refer to changes from the same timestamp
            //Ex: If change in ProbeTone only graphs with the specific eartone change, not graphs with other tones.
            var timeStamp = DateTime.Now;
            if (isLeft)
            {
                var newSelectedTympsCollection = (ObservableCollection<LTympGraphCompareElementVM>)sender;
                for (int i = 0; i != newSelectedTympsCollection.Count; ++i)
                {
                    var item = newSelectedTympsCollection[i];
                    // The position becomes part of the compare id. For example, the third
                    // remaining item gets index 2 with the same timestamp as its neighbours.
                    item.SetCompareId(timeStamp, i);
                    _tympCompareController.AddTymp(item.CompareId, item.ID, new TympInfo(item.ProbeTone, item.CurveNumber), true);
                }

                _messenger.Send(new PreviewUpdateRequested());
            }
            else
            {
                var newCollection = (ObservableCollection<RTympGraphCompareElementVM>)sender;
                for (int i = 0; i != newCollection.Count; ++i)
                {
                    var item = newCollection[i];
                    item.SetCompareId(timeStamp, i);
                    _tympCompareController.AddTymp(item.CompareId, item.ID, new TympInfo(item.ProbeTone, item.CurveNumber), false);
                }
                _messenger.Send(new PreviewUpdateRequested());
            }
        }

        /// <summary>
        /// Each newly added item gets remove commands pointing back to this view model. Its graph's
        /// Y axis is then refreshed from the item's ticks. This assumes TympGraph is a TympGraphVm.
        /// </summary>
        private void UpdateViewModels(IList newItems)
        {
            foreach (var item in newItems)
            {
                var newItem = (TympGraphCompareElementVM)item;
                newItem.RemoveSelectedTympGraphListCommand = new DelegateCommand<TympGraphCompareElementVM>(this.RemoveSelectedTympGraphInList);
                newItem.RemoveSelectedEarCommand = new DelegateCommand<TympGraphCompareElementVM>(this.DeselectGraphAndAllGraphsWithSameEar);
                ((TympGraphVm)newItem.TympGraph).UpdateYAxis(newItem.Ticks);
            }
        }


        /// <summary>
        /// Asks every picked item on both ears to refresh its row. Neither list is changed, so no
        /// resynchronisation happens.
        /// </summary>
        internal void UpdateRows()
        {
            foreach (var item in this.LeftSelectedTympsCollection)
            {
                item.UpdateRow();
            }
            foreach (var item in this.RightSelectedTympsCollection)
            {
                item.UpdateRow();
            }
        }

        public ObservableCollection<LTympGraphCompareElementVM> LeftSelectionCollection
        {
            get { return GetValue<ObservableCollection<LTympGraphCompareElementVM>>("LeftSelectionCollection"); }
            private set { SetValue("LeftSelectionCollection", value); }
        }

        public void ClearLeftSelectionCollection()
        {
            this.LeftSelectionCollection.Clear();
        }

        public void AddToLeftSelectionCollection(LTympGraphCompareElementVM item)
        {
            this.LeftSelectionCollection.Add(item);
        }

        public ObservableCollection<RTympGraphCompareElementVM> RightSelectionCollection
        {
            get { return GetValue<ObservableCollection<RTympGraphCompareElementVM>>("RightSelectionCollection"); }
            private set { SetValue("RightSelectionCollection", value); }
        }

        public void ClearRightSelectionCollection()
        {
            this.RightSelectionCollection.Clear();
        }

        public void AddToRightSelectionCollection(RTympGraphCompareElementVM item)
        {
            this.RightSelectionCollection.Add(item);
        }



        public ObservableCollection<RTympGraphCompareElementVM> RightSelectedTympsCollection
        {
            get { return GetValue<ObservableCollection<RTympGraphCompareElementVM>>("RightSelectedTympsCollection"); }
            private set { SetValue("RightSelectedTympsCollection", value); }
        }

        /// <summary>
        /// The Clear already triggers the handler, which removes this ear's tymps from the
        /// controller and adds none back.
        /// </summary>
        public void ClearRightSelectedTympsCollection()
        {
            this.RightSelectedTympsCollection.Clear();
            _tympCompareController.RemoveTymps(false);
        }

        public ObservableCollection<LTympGraphCompareElementVM> LeftSelectedTympsCollection
        {
            get { return GetValue<ObservableCollection<LTympGraphCompareElementVM>>("LeftSelectedTympsCollection"); }
            private set { SetValue("LeftSelectedTympsCollection", value); }
        }

        public void ClearLeftSelectedTympsCollection()
        {
            this.LeftSelectedTympsCollection.Clear();
            _tympCompareController.RemoveTymps(true);
        }

        /// <summary>
        /// Uses the element's type to pick the list. Each Remove fires the change handler, which
        /// resynchronises that ear.
        /// </summary>
        void RemoveSelectedTympGraphInList(TympGraphCompareElementVM item)
        {
            if (item is RTympGraphCompareElementVM)
            {
                this.RightSelectedTympsCollection.Remove((RTympGraphCompareElementVM)item);
            }
            else if (item is LTympGraphCompareElementVM)
            {
                this.LeftSelectedTympsCollection.Remove((LTympGraphCompareElementVM)item);
            }  
        }

        /// <summary>
        /// Clears the whole picked list for the clicked item's ear, not just that item.
        /// </summary>
        void DeselectGraphAndAllGraphsWithSameEar(TympGraphCompareElementVM item)
        {
            if (item is RTympGraphCompareElementVM)
            {
                ClearRightSelectedTympsCollection();
            }
            else
            {
                ClearLeftSelectedTympsCollection();
            }
        }


        /// <summary>
        /// Iterates over a snapshot because removing from the observed list while enumerating it
        /// would throw. Each removal triggers a full resync of the ear.
        /// </summary>
        internal void PruneLeft(List<ITympReadModel> allowedModels)
        {
            foreach(var item in this.LeftSelectedTympsCollection.ToList())
            {
                if(!ListContainsElement(allowedModels, item, Ear.Left))
                {
                    this.RemoveSelectedTympGraphInList(item);
                }
            }
        }

        internal void PruneRight(List<ITympReadModel> allowedModels)
        {
            foreach(var item in this.RightSelectedTympsCollection.ToList())
            {
                if (!ListContainsElement(allowedModels, item, Ear.Right))
                {
                    this.RemoveSelectedTympGraphInList(item);
                }
            }
        }

        private static bool ListContainsElement(List<ITympReadModel> list, TympGraphCompareElementVM element, Ear ear)
        {
            return list.Any(model => ModelContainsElement(model, element, ear));
        }

        /// <summary>
        /// Example: an item with ID 5 and curve 2 on the left ear matches only a model with ModelId
        /// 5 that has a left-ear test whose TestId is 2.
        /// </summary>
        private static bool ModelContainsElement(ITympReadModel model, TympGraphCompareElementVM element, Ear ear)
        {
            if (model.ModelId != element.ID)
                return false;

            return model.Tests.Where(test => (test.Ear == ear && test.TestId == element.CurveNumber)).ToList().Any();
        }

        /// <summary>
        /// Publicly settable, so a replacement command would stop AddToSelectedCollection being
        /// called on clicks.
        /// </summary>
        public ICommand TympGraphClickedCommand
        {
            get { return GetValue<ICommand>("TympGraphClickedCommand"); }
            set { SetValue("TympGraphClickedCommand", value); }
        }
    }
}
