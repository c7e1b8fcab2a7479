namespace BriteMex.Plugin
{
	/// <summary>
	/// The journal (session notes) plug-in as the kernel uses it: the note text of the current
	/// session.
	/// </summary>
	public interface IJournalEntry
	{
		/// <summary>The note text (RTF).</summary>
		string Data { get; set; }

		/// <summary>The current note may be changed.</summary>
		bool EditingPossible { get; }

		/// <summary>Starts a new note, based on the existing one or empty.</summary>
		void NewAction(bool basedOnExisting);
	}
}
