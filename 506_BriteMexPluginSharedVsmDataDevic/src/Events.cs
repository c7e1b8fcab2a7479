/*
 * Event codes grouped like the commands: kernel events from 100 and FFT events from 200, each
 * group closed by a LAST marker.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	public enum EVENTS
	{
		KRN_OBJ_ID_CHANGED_EVT	=	100,
		KRN_SYS_ERR_EVT			=	101,
		KRN_DEBUG_STR_EVT		=	102,
		KRN_LAST_EVT			=	103,

		FFT_OBJ_ID_CHANGED_EVT	=	200,
		FFT_DATA_EVT			=	201,
		FFT_PTM_DATA_EVT		=	202,
		FFT_DATA_MIXED_EVT		=	203,
		FFT_DATA_AVERAGED_EVT	=	204,
		FFT_LAST_EVT			=	205
	}
}
