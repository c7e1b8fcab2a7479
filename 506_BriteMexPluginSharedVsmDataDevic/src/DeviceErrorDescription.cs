/*
 * Turns a device error number into a translated message. GetDeviceErrorText searches a static
 * table of English texts, and GetLanguageString translates each text through the resource manager,
 * using the text itself as the lookup key. The reply always starts with the translated "Device
 * reported", followed by the translated error text, or by the raw number when the code is not in
 * the table.
 */
using System.Collections.Generic;
using System.Text;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	internal class DeviceErrorDescription
	{
		/// <summary>
		/// When the resource manager returns null, the missing key is written to the error trace
		/// and the key itself is returned. The caller therefore gets the untranslated English text
		/// rather than null.
		/// </summary>
		protected string GetLanguageString(string key)
		{
			string s = OdsResourceManager.Instance.GetString(key);
			if (s != null)
				return s;
			
			OdsTrace.Instance.WriteError("Translation of '" + key + "' missing");
			return key;
		}

		/// <summary>
		/// Pairs an error code with its English text. The text is also the translation key, so
		/// rewording a text changes the key it is looked up under.
		/// </summary>
		public struct ErrText
		{	
			public DeviceErrors ErrorNo;
			public string Text;
			
			public ErrText(DeviceErrors ErrorNo, string Text)
			{
				this.ErrorNo=ErrorNo;
				this.Text=Text;
			}
		}

		/// <summary>
		/// The lookup is a linear search, so the order of entries has no effect on the result. If a
		/// code were listed twice, only its first entry would ever be used.
		/// </summary>
		static private ErrText[] Texts = 
			{
				new ErrText(DeviceErrors.ERR_ENOMEM, "Out of free memory"),
				new ErrText(DeviceErrors.ERR_ILLEGAL_SIZE, "Arg error: illegal size"),
				new ErrText(DeviceErrors.ERR_ILLEGAL_SPACE, "Arg error: illegal space"),
				new ErrText(DeviceErrors.ERR_WRONG_PASSWORD, "Arg error: wrong password"),
				new ErrText(DeviceErrors.ERR_SCI_DATA_OVERRUN, "SCI: data overrun"),
				new ErrText(DeviceErrors.ERR_SCI_DOUBLE_BUF_OVERRUN, "SCI: double buf overrun"),
				new ErrText(DeviceErrors.ERR_SCI_INVALID_HCI_PACKAGE, "SCI: invalid hci package"),
				new ErrText(DeviceErrors.ERR_INVALID_CMD, "Invalid cmd or status obj."),
				new ErrText(DeviceErrors.ERR_EINVAL, "Invalid value"),
				new ErrText(DeviceErrors.ERR_SELFTEST_BT_MODULE, "Selftest: Err initializing BT module"),
				new ErrText(DeviceErrors.ERR_CHECKSUM_BAD, "Recieved data block was defective"),
				new ErrText(DeviceErrors.ERR_INVALID_FREE, "'Free' called with a invalid pointer"),
				new ErrText(DeviceErrors.ERR_NO_L_PROBE, "Probe: No left attached"),
				new ErrText(DeviceErrors.ERR_NO_R_PROBE, "Probe: No right attached"),
				new ErrText(DeviceErrors.ERR_CALIB_L_PROBE, "Probe: No calib. in left"),
				new ErrText(DeviceErrors.ERR_CALIB_R_PROBE, "Probe: No calib. in right"),
				new ErrText(DeviceErrors.ERR_TIMEOUT, "Timeout, in queue put"),
				new ErrText(DeviceErrors.ERR_RESET, "IRQ: Unexpected reset"),
				new ErrText(DeviceErrors.ERR_ILLEGAL_INSTR, "IRQ: Illegal instruction"),
				new ErrText(DeviceErrors.ERR_STACK, "IRQ: Stack overflow"),
				new ErrText(DeviceErrors.ERR_NO_HANDLER, "IRQ: Unexpected "),
				new ErrText(DeviceErrors.ERR_ABORT, "Unexpected abort"),
				new ErrText(DeviceErrors.ERR_WRONG_PROBE_TYPE, "Probe: Unknown type"),
				new ErrText(DeviceErrors.ERR_NOT_ALLOWED, "Cmd not allowed"),
				new ErrText(DeviceErrors.ERR_BT_ENOMEM, "BT mem alloc error"),
				new ErrText(DeviceErrors.ERR_BT_RFCOMM_NO_DATA_ALLOWED, "BT: RFCOMM no data allowed"),
				new ErrText(DeviceErrors.ERR_BT_RFCOMM_INVALID_LINE, "BT: RFCOMM invalid line"),
				new ErrText(DeviceErrors.ERR_BT_RFCOMM_NO_CONNECTION, "BT: RFCOMM no connection"),
				new ErrText(DeviceErrors.ERR_BT_TIMEOUT, "BT: Timeout"),
				new ErrText(DeviceErrors.ERR_BT_RFCOMM_BAD_MAGIC_NUMBER, "BT: RFCOMM bad magic num"),
				new ErrText(DeviceErrors.ERR_BT_RFCOMM_INVALID_STATE, "BT: RFCOMM invalid state"),
				new ErrText(DeviceErrors.ERR_BT_L2CAP, "BT: L2CAP error"),
				new ErrText(DeviceErrors.ERR_SELFTEST_MU_CALIB, "Selftest: no main unit calib"),
				new ErrText(DeviceErrors.ERR_SELFTEST_NO_MU_SERIELNO, "Selftest: no main unit serial no"),
				new ErrText(DeviceErrors.ERR_SELFTEST_LOOPBACK_CH1, "Selftest: loop back err channel 1"),
				new ErrText(DeviceErrors.ERR_SELFTEST_LOOPBACK_CH2, "Selftest: loop back err channel 2"),
				new ErrText(DeviceErrors.ERR_SELFTEST_LOOPBACK_CH3, "Selftest: loop back err channel 3"),
				new ErrText(DeviceErrors.ERR_SELFTEST_LOOPBACK_CH4, "Selftest: loop back err channel 4"),
				new ErrText(DeviceErrors.ERR_SELFTEST_ADC, "Selftest: ADC err, less than 0.8 volt"),
				new ErrText(DeviceErrors.ERR_QUEUE_INVALID, "Queue lookup failed"),
				new ErrText(DeviceErrors.ERR_UNKNOWN_PROBE_TYPE, "Probe: type unknown"),
				new ErrText(DeviceErrors.ERR_UNKNOWN_PROBE_DATA_VER, "Probe: data ver unknown"),
				new ErrText(DeviceErrors.ERR_PROBE_CHECKSUM, "Probe: checksum bad"),
				new ErrText(DeviceErrors.ERR_SAVE_PROBE_CHANGED, "Probe: changed, will not save"),
				new ErrText(DeviceErrors.ERR_SAVE_PROBE, "Probe: save error"),
				new ErrText(DeviceErrors.ERR_SW_WATCH_DOG, "Sw watchdog restarted device"),
				new ErrText(DeviceErrors.ERR_UINITIALIZED_PROBE, "Probe is uninitialized (empty)"),
				new ErrText(DeviceErrors.ERR_NO_BT_MODULE, "Selftest: No BT module"),
				new ErrText(DeviceErrors.ERR_ARG1, "Arg1 to prev. err: "),
				new ErrText(DeviceErrors.ERR_INTERNAL, "Unexpected internal error"),
				new ErrText(DeviceErrors.ERR_PIPE_PUT_EMPTY, "Internal err: Pipe put empty"),
				new ErrText(DeviceErrors.ERR_PIPE_GET_FULL, "Internal err: Pipe get full")
			};


		/// <summary>
		/// Example: ERR_TIMEOUT (116) is found in the table and gives "Device reported: Timeout, in
		/// queue put", with both parts translated. A cast value such as 200 is not found and gives
		/// "Device reported: 200".
		/// </summary>
		public string GetDeviceErrorText(DeviceErrors ErrorNo)
		{
			int idx;
			// The empty loop body leaves idx at the first matching entry, or at the table length
			// if nothing matches.
			for (idx=0; idx<Texts.GetLength(0) && ErrorNo!=Texts[idx].ErrorNo; idx++)
			{ }
			// An index below the length means a match was found.
			if (idx<Texts.GetLength(0))
				return GetLanguageString("Device reported")+": "+GetLanguageString(Texts[idx].Text);
			else
				return GetLanguageString("Device reported")+": "+((int)ErrorNo).ToString();
		}
	}
}
