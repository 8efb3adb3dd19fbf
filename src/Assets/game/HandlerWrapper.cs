/*
 * Adapts a typed command handler to the non-generic IHandlerWrapper interfaces. Handle accepts the
 * base command type, casts it to the handler's own command type and returns the future from
 * Execute. One form carries a result type, the other carries none.
 */
using CodeWriter.Async;

namespace Assets.game
{
    public class HandlerWrapper<TCommandHandler, TCommand, TResult> : IHandlerWrapper<TResult> where TCommandHandler : ICommandHandler<TCommand, TResult> where TCommand : ICommand<TResult>
    {
        private TCommandHandler m_handler;

        public HandlerWrapper(TCommandHandler handler)
        {
            m_handler = handler;
        }

        public Future<TResult> Handle(ICommand<TResult> command)
        {
            // The cast throws InvalidCastException if a command of another type is passed in.
            return m_handler.Execute((TCommand)command);
        }
    }

    public class HandlerWrapper<TCommandHandler, TCommand> : IHandlerWrapper where TCommandHandler : ICommandHandler<TCommand> where TCommand : ICommand
    {
        private TCommandHandler m_handler;

        public HandlerWrapper(TCommandHandler handler)
        {
            m_handler = handler;
        }

        public Future Handle(ICommand command)
        {
            return m_handler.Execute((TCommand)command);
        }
    }
}
