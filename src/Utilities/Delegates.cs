/*
 * Declares generic delegates for actions and functions taking no argument or one.
 */
namespace DaqCentral.Utilities
{
    internal delegate void VoidHandler();
    internal delegate void VoidHandler<T>(T arg);
    internal delegate TResult FuncHandler<TResult>();
    internal delegate TResult FuncHandler<TResult, TArg>(TArg arg);
}
