/*
 * Maps each command type to one wrapped handler and dispatches commands through it.
 * RegisterCommandHandlers must run before ExecuteCommand. ExecuteCommand looks up the handler by
 * the command's exact runtime type and throws if none is registered.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CodeWriter.Async;
using CodeWriter.Logging;
namespace Assets.game.app {
  public class AppContext : IAppContext {
    Dictionary<Type, object> m_handlers = new Dictionary<Type, object>();
    public AppContext() {}
    public void RegisterCommandHandlers() {
      foreach (var type in CommandHandlerUtility.ResolveCommandHandlers()) {
        var attribute = (CommandHandlerAttribute)type.GetCustomAttributes(typeof(CommandHandlerAttribute), false)[0];
        var handler = (IHasWrapper)Activator.CreateInstance(type);
        // Dictionary.Add throws on a duplicate key, so two handler types declaring the same
        // command type stop registration.
        m_handlers.Add(attribute.commandType, handler.CreateWrapper());
      }
    }
    public CodeWriter.Async.Future ExecuteCommand(ICommand command) {
      object handler;
      if (!m_handlers.TryGetValue(command.GetType(), out handler))
        throw new InvalidOperationException("No handler for " + command.GetType());
      return ((IHandlerWrapper)handler).Handle(command);
    }
    public CodeWriter.Async.Future<TResult> ExecuteCommand<TResult>(ICommand<TResult> command) {
      object handler;
      if (!m_handlers.TryGetValue(command.GetType(), out handler))
        throw new InvalidOperationException("No handler for " + command.GetType());
      return ((IHandlerWrapper<TResult>)handler).Handle(command);
    }
  }
}
