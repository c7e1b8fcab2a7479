namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// An ICommand that implementes the Undo operation.
	/// </summary>
	class UndoCommand : CommandBase
	{
		#region Overrides

		/// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
		{
            KernelForm.FocusTabControlImmediate();
            // If the step to undo belongs to a test modality, that modality must be switched to
            // first; when the switch fails nothing is undone.
            if (Service.UndoTestModalityType != null)
            {
                if (Process.SwitchTMByType(Service.UndoTestModalityType))
                    Service.Undo();
            }
            else
            {
                Service.Undo();
            }
        }

        #endregion
	}
}
