/*
 * Handler contracts: a handler executes one command type and returns a Future, typed when the
 * command has a result. IHasWrapper creates an object, and the wrapper interfaces let a command be
 * handled through the plain ICommand types.
 */
using CodeWriter.Async;

namespace Assets.game
{
    public interface ICommandHandler<TCommand> where TCommand : ICommand
    {
        Future Execute(TCommand command);
    }

    public interface ICommandHandler<TCommand, TResult> where TCommand : ICommand<TResult>
    {
        Future<TResult> Execute(TCommand command);
    }

    public interface IHasWrapper
    {
        object CreateWrapper();
    }

    public interface IHandlerWrapper
    {
        Future Handle(ICommand command);
    }

    public interface IHandlerWrapper<TResult>
    {
        Future<TResult> Handle(ICommand<TResult> command);
    }
}
