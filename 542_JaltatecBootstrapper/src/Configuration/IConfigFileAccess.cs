/*
 * Loads and saves bootstrapper application data as XML elements, plus a file existence check.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
	using System.Xml.Linq;

	public interface IConfigFileAccess : IFileHelper
	{
		XElement Load(string filename);

		void Save(string filename, XElement bootstrapperApplicationData);
	}
}
