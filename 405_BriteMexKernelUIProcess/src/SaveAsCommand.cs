using BriteMex.Kernel.UI.Forms;

namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// An ICommand that implements the 'Save As' operation.
	/// </summary>
	class SaveAsCommand : SaveCommand
	{
		#region Overrides

		/// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
		{
			//Perform History actions if we have any unsaved items.
            if (!KernelForm.tryFocusTabControlImmediate())
            {
                return;
            }
			
			// Open the File dialog to figure out the save as name.
            string file = QuerySaveFileName();
            if (Canceled)
			{
				return;
			}

		    // Setting the name before StandardSave stops FileName from asking again or
		    // auto-naming.
		    FileName = file;

            StandardSave();
        }

        #endregion
	}
}
