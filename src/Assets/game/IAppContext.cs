/*
 * Contract for running a command and getting back a Future, typed by result when the command
 * declares one.
 */
using CodeWriter.Async;

namespace Assets.game
{
    public interface IAppContext
    {
        Future ExecuteCommand(ICommand command);
        Future<TResult> ExecuteCommand<TResult>(ICommand<TResult> command);
    }
}
