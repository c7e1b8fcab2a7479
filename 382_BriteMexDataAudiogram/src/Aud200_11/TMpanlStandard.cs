namespace BriteMex.Data.Audiogram.Aud200_11
{
	using System;

	#region [ Enumerations ]
	public enum TMpanlStandard : Int32
	{
		Unknown = 0,
		ANSI_S3_1_1999 = 1,
		ISO_8253_1_2010 = 2,
		/// <summary>
		/// -32767 marks an unset value, distinct from Unknown (0).
		/// </summary>
		Undefined        = Int16.MinValue + 1,
		// names the Aud plug-in (427 and the aud folders) uses
		ANSI3_1_1999 = ANSI_S3_1_1999,
		ISO8253_1_2010 = ISO_8253_1_2010
	}
	#endregion [ Enumerations ]
}
