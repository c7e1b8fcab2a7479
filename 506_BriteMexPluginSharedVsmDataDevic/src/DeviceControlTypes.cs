/*
 * Fixed numeric codes for device commands, error layers, severities and error numbers, plus public
 * enums for gain steps, error kinds and object types, and the delegate for firmware event packets.
 * Every member whose value is written out keeps that value even if members are reordered. Command
 * IDs are grouped in blocks of one hundred per task: kernel, FFT and COM.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// Kernel commands run from 0 to 10 and are closed by KRN_CMD_LAST at 99, FFT commands start at
	/// 100, and COM commands start at 200.
	/// </summary>
	internal enum CommandID
	{
		// Kernel commands: 
		KRN_CMD_ANY							=	0,
		KRN_CMD_GET_SYS_INFO				=	1,
		KRN_CMD_RESET						=	2,
		KRN_CMD_GET_EVENT_ENTRY				=	3,
		KRN_CMD_CLEAR_EVENT_LOG				=	4,
		KRN_CMD_PREPARE_KERNEL_UPGRADE		=	5,
		KRN_CMD_DOWNLOAD_MEM				=	6,
		KRN_CMD_UPLOAD_MEM					=	7,
		KRN_CMD_GEN_ERROR					=	8,
		KRN_CMD_GET_MEM_STATUS				=	9,
		KRN_CMD_SAVE_SERIAL					=   10,
		/// <summary>
		/// Marks the top of the kernel block, so new kernel commands fit between 10 and 99 without
		/// reaching the FFT block.
		/// </summary>
		KRN_CMD_LAST						=	99,

		// FFT task commands:   
		FFT_CMD_TEST						=	100,
		FFT_CMD_START						=	101,
		FFT_CMD_STOP						=	102,
		FFT_CMD_GET_PROBE_CALIB				=	103,
		FFT_CMD_GET_PROBE_RESPONSE			=	104,
		FFT_CMD_SET_PROBE_CALIB				=	105,
		FFT_CMD_SAVE_PROBE_CALIB			=	106,
		FFT_CMD_SAVE_PROBE_RESPONSE			=	107,
		FFT_CMD_GET_MUNIT_CALIB				=	108,
		FFT_CMD_SAVE_MUNIT_CALIB			=	109,
		FFT_CMD_STIM_START					=	110,
		FFT_CMD_STIM_STOP					=	111,
		FFT_CMD_STIM_SETUP					=	112,
		FFT_CMD_PTM_START					=	113,
		FFT_CMD_START_RECD_STIMULUS			=	114,	// recd stimulus is used externally
		FFT_CMD_STOP_RECD_STIMULUS			=	115,	// recd stimulus is used externally
		FFT_CMD_SET_RECD_DATA				=	116,
		FFT_CMD_GET_RECD_DATA				=	117,

		// COM task commands:   
		COM_GET_LOCAL_NAME					=	200,
		COM_SET_LOCAL_NAME					=	201,
		COM_GET_LOCAL_BD_ADDR				=	202
	}

	/// <summary>
	/// There is no member for 0, so default(DeviceErrLayer) is a value with no name.
	/// </summary>
	internal enum DeviceErrLayer
	{
		LAYER_SYS		=	1,
		LAYER_RTXC		=	2,
		LAYER_MEAS		=	3,
		LAYER_MEM		=	4,
		LAYER_HW		=	5,
		LAYER_SCI		=	6,
		LAYER_BT		=	7
	}

	/// <summary>
	/// A lower number means a more severe entry: 1 is fatal and 5 is trace. As with the layers, 0
	/// has no name.
	/// </summary>
	internal enum DeviceSeverity
	{
		SEVERITY_FATAL	=	1,
		SEVERITY_ERR	=	2,
		SEVERITY_WARN	=	3,
		SEVERITY_INFO	=	4,
		SEVERITY_TRACE	=	5
	}

	/// <summary>
	/// The codes run without gaps from 100 to 151. DeviceErrorDescription looks each one up to find
	/// its message; a code missing from its table is shown as a plain number.
	/// </summary>
	internal enum DeviceErrors
	{
		ERR_ENOMEM								=	100,
		ERR_ILLEGAL_SIZE						=	101,
		ERR_ILLEGAL_SPACE						=	102,
		ERR_WRONG_PASSWORD						=	103,
		ERR_SCI_DATA_OVERRUN					=	104,
		ERR_SCI_DOUBLE_BUF_OVERRUN				=	105,
		ERR_SCI_INVALID_HCI_PACKAGE				=	106,
		ERR_INVALID_CMD							=	107,
		ERR_EINVAL								=	108,
		ERR_SELFTEST_BT_MODULE					=	109,
		ERR_CHECKSUM_BAD						=	110,
		ERR_INVALID_FREE						=	111,
		ERR_NO_L_PROBE							=	112,
		ERR_NO_R_PROBE							=	113,
		ERR_CALIB_L_PROBE						=	114,
		ERR_CALIB_R_PROBE						=	115,
		ERR_TIMEOUT								=	116,
		ERR_RESET								=	117,
		ERR_ILLEGAL_INSTR						=	118,
		ERR_STACK								=	119,
		ERR_NO_HANDLER							=	120,
		ERR_ABORT								=	121,
		ERR_WRONG_PROBE_TYPE					=	122,
		ERR_NOT_ALLOWED							=	123,
		ERR_BT_ENOMEM							=	124,
		ERR_BT_RFCOMM_NO_DATA_ALLOWED			=	125,
		ERR_BT_RFCOMM_INVALID_LINE				=	126,
		ERR_BT_RFCOMM_NO_CONNECTION				=	127,
		ERR_BT_TIMEOUT							=	128,
		ERR_BT_RFCOMM_BAD_MAGIC_NUMBER			=	129,
		ERR_BT_RFCOMM_INVALID_STATE				=	130,
		ERR_BT_L2CAP							=	131,
		ERR_SELFTEST_MU_CALIB					=	132,
		ERR_SELFTEST_NO_MU_SERIELNO				=	133,
		ERR_SELFTEST_LOOPBACK_CH1				=	134,
		ERR_SELFTEST_LOOPBACK_CH2				=	135,
		ERR_SELFTEST_LOOPBACK_CH3				=	136,
		ERR_SELFTEST_LOOPBACK_CH4				=	137,
		ERR_SELFTEST_ADC						=	138,
		ERR_QUEUE_INVALID						=	139,
		ERR_UNKNOWN_PROBE_TYPE					=	140,
		ERR_UNKNOWN_PROBE_DATA_VER				=	141,
		ERR_PROBE_CHECKSUM						=	142,
		ERR_SAVE_PROBE_CHANGED					=	143,
		ERR_SAVE_PROBE							=	144,
		ERR_SW_WATCH_DOG						=	145,
		ERR_UINITIALIZED_PROBE					=	146,
		ERR_NO_BT_MODULE						=	147,
		ERR_ARG1								=	148,
		ERR_INTERNAL							=	149,
		ERR_PIPE_PUT_EMPTY						=	150,
		ERR_PIPE_GET_FULL						=	151
	}

	/// <summary>
	/// Handler signature for packets raised from the firmware, which arrive wrapped in
	/// DevicePacketEventArgs.
	/// </summary>
	public delegate void FWEventHandler(object sender, DevicePacketEventArgs packet);

	/// <summary>
	/// The gain steps are 9 dB apart and take the implicit values 0 to 3. NumberOfStep comes last,
	/// so it equals 4, the number of steps, and can size an array indexed by step.
	/// </summary>
	public enum CalibrationGainStep
	{
		dB0,
		dB9,
		dB18,
		dB27,
		NumberOfStep
	}

	public enum ErrorType
	{
		IllegalInstruction,
		StackOverflow,
		SciOverrun,
		OutOfMemory,
		RtosError,
		UnexpectedInterrupt,
		NoReply,
		BadReply,
		SelftestError,
		UserEvent
	}

	/// <summary>
	/// Value 3 is skipped, and Invalid = 0 is what an uninitialised field of this type holds.
	/// </summary>
	public enum DeviceObjectType : int
	{
		Invalid			= 0,
		Int24			= 1,
		Uint24			= 2,
		Int48			= 4,
		Uint48			= 5,
		VarString		= 6
	}
}
