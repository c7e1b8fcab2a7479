using System.Runtime.InteropServices;

namespace BriteMex.SoundUtility
{
	///<summary>
	///A wrapper class to manage a native Moniker object
	///</summary>
	public class ManagedMoniker
	{
		///<summary>
		///Constructor: Sets up the moniker
		///</summary>
		///<param name="moniker">a native moniker</param>
		public ManagedMoniker(System.Runtime.InteropServices.ComTypes.IMoniker moniker)
		{
			// This wrapper takes ownership of the moniker and releases it in the finalizer.
			theMoniker = moniker;
		}

		///<summary>
		///Native access function
		///</summary>
		///<value>The native Moniker object</value>
		public System.Runtime.InteropServices.ComTypes.IMoniker NativeMoniker
		{
			get
			{
				return theMoniker;
			}
		}

		///<summary>
		///Destructor: releases the native moniker
		///</summary>
		~ManagedMoniker()
		{
			// The release runs on the finalizer thread at an unknown time, so NativeMoniker must
			// not be used after this wrapper becomes unreachable.
			if (theMoniker != null)
				Marshal.ReleaseComObject(theMoniker);
		}

		///<summary>
		///The native Moniker object
		///</summary>
		private readonly System.Runtime.InteropServices.ComTypes.IMoniker theMoniker;
	}
}
