/*
 * Supplies application XML data and formats strings or evaluates them as conditions.
 */
namespace Jaltatec.Bootstrapper.Mainview
{
	using System.Xml.Linq;

	public interface IApplicationDataProvider
	{
		XElement ApplicationData { get; }

		string FormatString(string fmtString);

		bool EvaluateCondition(string fmtString);
	}
}
