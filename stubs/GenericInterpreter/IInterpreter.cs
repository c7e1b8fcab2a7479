// Stand-in for the native GenericInterpreter COM library: the command interpreter the control panel is given (passed through only).
namespace GenericInterpreter
{
    public interface IInterpreter
    {
    }
}
