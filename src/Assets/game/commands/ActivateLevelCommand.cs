/*
 * A command carrying a level key, and the handler that makes that level the account's active
 * level. AppContext instantiates the handler through its CommandHandler attribute and calls
 * Execute through the wrapper that CreateWrapper returns. The unlock check and the assignment both
 * run inside Future.Run.
 */
using System;
using Assets.game.logic.account;
using Assets.game.model.level;
using CodeWriter.Logging;
using CodeWriter.Unity;
using CodeWriter.Async;

namespace Assets.game.commands {
  public sealed class ActivateLevelCommand : ICommand {
    public ActivateLevelCommand(LevelDef levelDef) : this(levelDef.key) {}
    public ActivateLevelCommand(string level) {
      this.level = level;
    }
    public string level { get; private set; }
  }

  [CommandHandler(typeof(ActivateLevelCommand))]
  public sealed class ActivateLevelCommandHandler : ICommandHandler<ActivateLevelCommand>, IHasWrapper {
    static readonly ILog m_log = LogManager.GetLogger<ActivateLevelCommandHandler>();
    /// <summary>
    /// Resolved when the handler is constructed, so IAccount must be registered before
    /// RegisterCommandHandlers runs.
    /// </summary>
    readonly IAccount m_account = Locator.Resolve<IAccount>();
    public ActivateLevelCommandHandler() {}
    public object CreateWrapper() {
      return new HandlerWrapper<ActivateLevelCommandHandler, ActivateLevelCommand>(this);
    }
    public CodeWriter.Async.Future Execute(ActivateLevelCommand command) {
      return Future.Run(() => {
        // Only a level the account already has may be activated. Otherwise the active level is
        // left unchanged.
        if (!m_account.HasLevel(command.level))
          throw new InvalidOperationException("Level " + command.level + " not unlocked");

        m_log.DebugFormat("Level {0} activated", command.level);
        m_account.activeLevel.value = command.level;
      });
    }
  }
}
