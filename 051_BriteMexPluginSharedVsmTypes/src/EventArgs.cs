using System;
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    /// <summary>
    /// Carries one boolean flag to handlers; the value is fixed at construction.
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state"></param>
        public BoolEventArgs( bool state )
        {
            this.state = state;
        }
        /// <summary>
        /// Reeturn state
        /// </summary>
        public bool State
        {
            get { return state; }
        }
        private readonly bool state;
    }

    /// <summary>
    /// Carries one integer to handlers; the value is fixed at construction.
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newValue"></param>
        public IntEventArgs( int newValue )
        {
            this.newValue = newValue;
        }
        /// <summary>
        /// Reeturn value
        /// </summary>
        public int Value
        {
            get { return newValue; }
        }
        private readonly int newValue;
    }

    /// <summary>
    /// Carries one character to handlers; the value is fixed at construction.
    /// </summary>
    public class CharEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newValue"></param>
        public CharEventArgs( char newValue )
        {
            this.newValue = newValue;
        }
        /// <summary>
        /// Reeturn value
        /// </summary>
        public char Value
        {
            get { return newValue; }
        }
        private readonly char newValue;
    }

    /// <summary>
    /// Carries one string to handlers; the string may be null, since the constructor does not check
    /// it.
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="theString"></param>
        public StringEventArgs( string theString )
        {
            this.theString = theString;
        }

        /// <summary>
        /// Returns theString
        /// </summary>
        public string TheString
        {
            get { return theString; }
        }
        private readonly string theString;
    }

    /// <summary>
    /// Reports a warning by id and text. Retry is the only writable member, so a handler can set it
    /// to pass a retry request back to the code that raised the event.
    /// </summary>
    public class WarningEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="warningId"></param>
        /// <param name="warningtext"></param>
        public WarningEventArgs( Guid warningId, string warningtext )
        {
            this.warningId = warningId;
            this.warningtext = warningtext;
            // Without an explicit retry argument, no retry is requested until a handler sets it.
            this.retry = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="warningId"></param>
        /// <param name="warningtext"></param>
        public WarningEventArgs( Guid warningId, string warningtext, bool retry )
        {
            this.warningId = warningId;
            this.warningtext = warningtext;
            this.retry = retry;
        }

        /// <summary>
        /// Return warningId
        /// </summary>
        public Guid WarningId
        {
            get { return warningId; }
        }

        /// <summary>
        /// Return warning text
        /// </summary>
        public string WarningText
        {
            get { return warningtext; }
        }

        /// <summary>
        /// Return retry
        /// </summary>
        public bool Retry
        {
            get { return retry; }
            // Left writable so handlers can answer the warning through the same args object.
            set { retry = value; }
        }
        private readonly Guid warningId;
        private readonly string warningtext;
        private bool retry;
    }

    /// <summary>
    /// Unlike the other args types, the dialog result can be changed by a handler after the event
    /// is raised.
    /// </summary>
    public class DialogResultEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dialogResult"></param>
        public DialogResultEventArgs( System.Windows.Forms.DialogResult dialogResult )
        {
            this._dialogResult = dialogResult;
        }

        /// <summary>
        /// Return dialog result
        /// </summary>
        public System.Windows.Forms.DialogResult dialogResult
        {
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }

        /// <summary>
        /// Dialog result value
        /// </summary>
        private System.Windows.Forms.DialogResult _dialogResult;

    }

    /// <summary>
    /// Carries the ear selection that was current when the event was raised.
    /// </summary>
    public class EarSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="earSelection"></param>
        public EarSelectionEventArgs( EarStates earSelection )
        {
            this.earSelection = earSelection;
        }
        /// <summary>
        /// Property EarSelection
        /// </summary>
        public EarStates EarSelection
        {
            get { return earSelection; }
        }
        /// <summary>
        /// Ear selection value
        /// </summary>
        private readonly EarStates earSelection;
    }

    /// <summary>
    /// Carries a single ConnectionState value: Disconnected, Connected or Connecting.
    /// </summary>
    public class ConnectionStateEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state"></param>
        public ConnectionStateEventArgs( ConnectionState state )
        {
            this.state = state;
        }
        /// <summary>
        /// Property ConnectionState
        /// </summary>
        public ConnectionState ConnectionState
        {
            get { return state; }
        }
        /// <summary>
        /// Connection state value
        /// </summary>
        private readonly ConnectionState state;
    }
    
    /// <summary>
    /// Carries a ConnectionStates value, which is a separate type from the single ConnectionState
    /// enum.
    /// </summary>
    public class ConnectionStatesEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state"></param>
        public ConnectionStatesEventArgs( ConnectionStates state )
        {
            this.state = state;
        }
        /// <summary>
        /// Property ConnectionStates
        /// </summary>
        public ConnectionStates ConnectionStates
        {
            get { return state; }
        }
        /// <summary>
        /// Connection states value
        /// </summary>
        private readonly ConnectionStates state;
    }
}
