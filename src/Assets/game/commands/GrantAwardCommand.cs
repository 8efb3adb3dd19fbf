/*
 * Command carrying the award definition to grant. The purchase and week bonus handlers run it
 * through IAppContext.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.model.shared.award;

namespace Assets.game.commands {
  public sealed class GrantAwardCommand : ICommand {
    public GrantAwardCommand(AwardDef awardDef) {
      this.awardDef = awardDef;
    }
    public AwardDef awardDef { get; private set; }
  }
}
