using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.UI.WpfControls
{
    using Plugin = BriteMex.Kernel.Data.Types.Plugin;

    /// <summary>
    /// The client details dialog: the client (editable only standalone; under a patient database
    /// the database owns it), the session date, the session notes and whether the notes go into
    /// reports.
    /// </summary>
    public class ClientDetailsViewModel : DialogViewModelBase
    {
        private readonly UserCommentsViewModel comments;
        private Actors actors = new Actors();
        private bool isStandAlone;
        private DateTime? sessionDate;
        private bool includeCommentInReport;

        public ClientDetailsViewModel(UserCommentsViewModel comments)
        {
            this.comments = comments;
        }

        public event EventHandler NewSession;

        public UserCommentsViewModel Comments
        {
            get { return comments; }
        }

        public bool IsStandAlone
        {
            get { return isStandAlone; }
            set { isStandAlone = value; OnPropertyChanged("IsStandAlone"); }
        }

        public DateTime? SessionDate
        {
            get { return sessionDate; }
            set { sessionDate = value == DateTime.MinValue ? null : value; OnPropertyChanged("SessionDate"); }
        }

        public bool IncludeCommentInReport
        {
            get { return includeCommentInReport; }
            set { includeCommentInReport = value; OnPropertyChanged("IncludeCommentInReport"); }
        }

        public string ClientId
        {
            get { return actors.Client.Id; }
            set { actors.Client.Id = value; OnPropertyChanged("ClientId"); }
        }

        public string FirstName
        {
            get { return actors.Client.FirstName; }
            set { actors.Client.FirstName = value; OnPropertyChanged("FirstName"); }
        }

        public string LastName
        {
            get { return actors.Client.LastName; }
            set { actors.Client.LastName = value; OnPropertyChanged("LastName"); }
        }

        public string BirthDate
        {
            get { return actors.Client.BirthDate; }
            set { actors.Client.BirthDate = value; OnPropertyChanged("BirthDate"); }
        }

        /// <summary>
        /// The applications in the session, by name.
        /// </summary>
        public IList<string> Plugins { get; private set; }

        /// <summary>
        /// True once the notes were changed.
        /// </summary>
        public bool TextEntered
        {
            get { return comments.TextEntered; }
        }

        public ICommand NewSessionCommand
        {
            get { return new DelegateCommand(() => { if (NewSession != null) NewSession(this, EventArgs.Empty); }); }
        }

        public void SetCurrentPlugins(List<Plugin> plugins)
        {
            Plugins = plugins.Where(p => !p.Disabled).Select(p => p.Meta != null ? p.Meta.Text : p.TypeName).ToList();
            OnPropertyChanged("Plugins");
        }

        public void SetActors(Actors value)
        {
            var client = value.Client ?? new Client();
            actors = new Actors(value.UserInitials, value.UserName, new Client(client.Id, client.LastName, client.FirstName, client.BirthDate, client.Gender));
            OnPropertyChanged("ClientId");
            OnPropertyChanged("FirstName");
            OnPropertyChanged("LastName");
            OnPropertyChanged("BirthDate");
        }

        public Actors GetActors()
        {
            return actors;
        }

        public void SetCommentsText(string journalRtf)
        {
            comments.SetJournal(journalRtf);
        }

        public string GetCommentsText()
        {
            return comments.GetJournal();
        }
    }
}
