/*
 * Serializable event data carrying one settable flag, Store, given at construction.
 */
using System;

namespace BriteMex.Plugin.Aud.UI
{
	[Serializable]
	public class StoreEventArgs : EventArgs
	{
		private bool _store;

		public StoreEventArgs(bool store)
		{
			_store = store;
		}

		public bool Store
		{
			get { return _store; }
			set { _store = value; }
		}
	}
}
