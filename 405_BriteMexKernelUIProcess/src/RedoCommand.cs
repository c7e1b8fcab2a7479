namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// An ICommand that implementes the Redo operation.
	/// </summary>
	class RedoCommand : CommandBase
	{
		#region Overrides

		/// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
		{
            KernelForm.FocusTabControlImmediate();
            // If the step to redo belongs to a test modality, that modality must be switched to
            // first; when the switch fails nothing is redone.
            if (Service.RedoTestModalityType != null)
            {
                if (Process.SwitchTMByType(Service.RedoTestModalityType))
                    Service.Redo();
            }
            else
            {
                Service.Redo();
            }
        }
        #endregion
	}
}
