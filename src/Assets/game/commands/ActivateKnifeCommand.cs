/*
 * A command carrying a knife key, and the handler that makes that knife the account's active
 * knife. AppContext instantiates the handler through its CommandHandler attribute and calls
 * Execute through the wrapper that CreateWrapper returns. The ownership check and the assignment
 * both run inside Future.Run.
 */
using System;
using Assets.game.logic.account;
using Assets.game.model.knife;
using CodeWriter.Logging;
using CodeWriter.Unity;
using CodeWriter.Async;

namespace Assets.game.commands {
  public sealed class ActivateKnifeCommand : ICommand {
    public ActivateKnifeCommand(KnifeDef knifeDef) : this(knifeDef.key) {}
    public ActivateKnifeCommand(string knife) {
      this.knife = knife;
    }
    public string knife { get; private set; }
  }

  [CommandHandler(typeof(ActivateKnifeCommand))]
  public sealed class ActivateKnifeCommandHandler : ICommandHandler<ActivateKnifeCommand>, IHasWrapper {
    static readonly ILog m_log = LogManager.GetLogger<ActivateKnifeCommandHandler>();
    /// <summary>
    /// Resolved when the handler is constructed, so IAccount must be registered before
    /// RegisterCommandHandlers runs.
    /// </summary>
    readonly IAccount m_account = Locator.Resolve<IAccount>();
    public ActivateKnifeCommandHandler() {}
    public object CreateWrapper() {
      return new HandlerWrapper<ActivateKnifeCommandHandler, ActivateKnifeCommand>(this);
    }
    public CodeWriter.Async.Future Execute(ActivateKnifeCommand command) {
      return Future.Run(() => {
        // Only a knife the account already has may be activated. Otherwise the active knife is
        // left unchanged.
        if (!m_account.HasKnife(command.knife))
          throw new InvalidOperationException("Knife " + command.knife + " not unlocked");

        m_log.DebugFormat("Knife {0} activated", command.knife);
        m_account.activeKnife.value = command.knife;
      });
    }
  }
}
