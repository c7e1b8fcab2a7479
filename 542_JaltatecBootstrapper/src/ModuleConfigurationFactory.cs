/*
 * Declares an empty public class that has no members.
 */
namespace Jaltatec.Bootstrapper
{
    public class ModuleConfigurationFactory
    {
    }
}
