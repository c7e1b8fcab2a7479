namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	public enum SignalRouting
	{
		/// <summary>
		/// Each value names where left and right inputs go, per the trailing comments.
		/// </summary>
		Normal,    // 	left -> left		right -> right
		Crossed,   // 	left -> right		right -> left

		Left2Left, // 	left -> left		right -> left
		Right2Right,//	left -> right		right -> right

		Right2Left, //	left -> left		right -> left
		Left2Right, //	left -> right		right -> right

		/// <summary>
		/// LR2Left and LR2Right carry identical routing comments, so only their names tell them
		/// apart.
		/// </summary>
		LR2Left,    // 	left -> left + left -> right	right -> left + right -> right
		LR2Right,   //	left -> left + left -> right    right -> left + right -> right

		// name the REM configuration (477) uses: each ear gets its own channel
		BINAURAL = Normal,

		// Name the REM sound control (490) gives its fixed routing: the mono signal on
		// both speakers (no counterpart)
		BothSpeakersDoubleMono = 32768
	};
}
