/*
 * Lazily creates one shared instance under a lock and forwards the concatenated text pieces to
 * OdsTrace at the matching level. SendException also hands the exception to a callback, which does
 * nothing until SetSendExceptionMethod replaces it.
 */
using BriteMex.Diagnostics;
using System;
using System.Linq;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public class Logging
	{
		#region Singleton section *******************
		static Logging _instance = null;
		static object _mutex = new Object();
		Action<Exception> _sendException;

		public static Logging Instance
		{
			get
			{
				lock (_mutex)
				{
					if (_instance == null)
					{
						_instance = new Logging();
					}

					return _instance;
				}
			}
		}

		private Logging()
		{
			_sendException = (ex) => {};
		}

		#endregion

		public void SetSendExceptionMethod(Action<Exception> sendException)
		{
			_sendException = sendException;
		}

		public void WriteVerbose(params string[] text)
		{
			OdsTrace.Instance.WriteVerbose (string.Concat(text));
		}

		/// <summary>
		/// The text is traced before the callback runs, so it is logged even if the callback
		/// throws.
		/// </summary>
		public void SendException(Exception ex, params string[] text)
		{
			OdsTrace.Instance.WriteError (string.Concat(text));
			_sendException(ex);
		}

		public void WriteError(params string[] text)
		{
			OdsTrace.Instance.WriteError (string.Concat(text));
		}

		public void WriteWarning(params string[] text)
		{
			OdsTrace.Instance.WriteWarning (string.Concat(text));
		}
	}
}
