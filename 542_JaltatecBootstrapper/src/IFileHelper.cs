/*
 * Single check of whether a given path exists.
 */
namespace Jaltatec.Bootstrapper
{
	public interface IFileHelper
	{
		bool Exists(string path);
	}
}
