using IxbeVel.Immittance.TestModel.Interface.Tymp;

namespace IxbeVel.Immittance.OtoFlex
{
    /// <summary>
    /// Shows a message box on the device with the given button set.
    /// </summary>
    public class OpenDialogCommand : OtoFlexCommand
    {
        public OpenDialogCommand(string message,OtoFlexMessageboxButtonId buttonId)
        {
            _buttonId = buttonId;
            // Wrapping happens once at construction, so the packet always carries at most 5 lines
            // of 19 characters each.
            _formatedMessage = StringExt.Wrap(message, MaxStringLen, MaxStringCount);
        }

        private const int MaxStringCount = 5; // Max number of lines in the dialog box = 5
        private const int MaxStringLen = 19; // Max length of each line in the dialog box same as otoflex = 19

        private readonly string _formatedMessage;
        private readonly OtoFlexMessageboxButtonId _buttonId;

        public override byte[] GetCommand()
		{
			AddInt24ToPayload(21);
			AddStringToPayload(_formatedMessage);
			AddInt24ToPayload((int)(_buttonId));
			AddInt24ToPayload(0);
			
			return BuildCommand("PTM", PacketType.Cmd);;
		}
    }
}
