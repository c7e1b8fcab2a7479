/*
 * Base for view options typed on BasicNotification: the Notify overload that takes an ID throws
 * for this type, so changes surface as plain OptionsChanged events.
 */
#region using directives

using BriteMex.Plugin.Aud;

#endregion using directives......................................................................

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public abstract class BaseViewOptions : BaseOptions<BasicNotification>, IBaseViewOptions
	{
		#region Constructor...........................................................................

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseViewOptions"/> class.
		/// </summary>
		public BaseViewOptions()
			: base(BasicNotification.Unspecified)
		{
		}

		#endregion  Constructor......................................................................

		/// <summary>
		/// Delegates fully to the base: a same-type copy with events suppressed, then one plain
		/// OptionsChanged.
		/// </summary>
		public override void Initialize(object initialObject)
		{
			base.Initialize(initialObject);
		}
	}
}
