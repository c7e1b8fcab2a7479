/*
 * Wraps a string in a mutable reference object that converts implicitly to and from string, so
 * text can be assigned where a StringContainer is expected and read back directly.
 */
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "this is fine")]
	public class StringContainer
	{
		private string text_ = "";

		public string Text
		{
			get { return text_; }
			set { text_ = value; }
		}


		public static implicit operator StringContainer(string text)
		{
			return new StringContainer { text_ = text };
		}


		public static implicit operator string(StringContainer container)
		{
			return container.Text;
		}


		public override string ToString()
		{
			return text_;
		}
	}
}
