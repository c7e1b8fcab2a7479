
namespace BriteMex.Plugin.Aud.Data
{
   	/// <summary>
   	/// Each value is a fixed code the device understands, so never renumber.
   	/// </summary>
   	public enum TTransTypeT2 {
		/// <summary>
		/// -1 marks no transducer.
		/// </summary>
		None = -1,
		HDA200 = 0,			/* HDA200 air */
		TDH39 = 1,			/* TDH39 air */
		PD_95 = 2,			/* PD95  bone */
		EAR3A = 3,			/* EAR 3A insert */
		OTOinsert =  4,		/* OTO insert */
		B71_Mastoid = 5,	/* B71 Bone */
		ME70 = 6,			/* LEM Mute*/
		HDA300 = 8,			/* HDA300 air */
		NB71 = 9			/* NB71 bone */
   	};
}
