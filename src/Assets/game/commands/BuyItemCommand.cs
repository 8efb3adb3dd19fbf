/*
 * Handles a purchase by first paying according to the price type. It then grants every award
 * through GrantAwardCommand, shows a grab scene for each, and resolves to Success. Ruble prices go
 * through the store, ad prices through a rewarded ad counted in AdsStore, and ticket prices
 * through the account's ticket balance. An ad purchase that still needs more views resolves to
 * Processed and grants nothing.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Unity;
using CodeWriter.Purchasing;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.adsStore;
using Assets.game.model.shared.price;
using Assets.game.model.shared.award;
using CodeWriter.Localization;

namespace Assets.game.commands {
  public class BuyItemCommand : ICommand<BuyItemCommandResult> {
    public BuyItemCommand(string itemKey, PriceDef priceDef, params AwardDef[] awardDefs) {
      this.itemKey = itemKey;
      this.priceDef = priceDef;
      this.awardDefs = awardDefs;
    }
    public string itemKey { get; private set; }
    public PriceDef priceDef { get; private set; }
    public AwardDef[] awardDefs { get; private set; }
  }
  [CommandHandler(typeof(BuyItemCommand))]
  public class BuyItemCommandHandler : ICommandHandler<BuyItemCommand, BuyItemCommandResult>, IHasWrapper {
    readonly IStore store = Locator.Resolve<IStore>();
    readonly Ads ads = Locator.Resolve<Ads>();
    readonly AdsStore adsStore = Locator.Resolve<AdsStore>();
    readonly IAppRouter router = Locator.Resolve<IAppRouter>();
    readonly IAccount account = Locator.Resolve<IAccount>();
    readonly IAppContext context = Locator.Resolve<IAppContext>();
    readonly IAccount m_account = Locator.Resolve<IAccount>();

    public object CreateWrapper() {
      return new HandlerWrapper<BuyItemCommandHandler, BuyItemCommand, BuyItemCommandResult>(this);
    }

    public CodeWriter.Async.Future<BuyItemCommandResult> Execute(BuyItemCommand command) {
      return Future.Run(() => {
        switch (command.priceDef.type) {
          case PriceType.Ruble:
            return Future.Value()
              .Then(() => store.BuyProduct(command.itemKey))
              .Then(() => {
                // Set only after BuyProduct's future has succeeded.
                account.hasPurchases.value = true;
              });

          case PriceType.Ad:
            return Future.Value()
              .Then(() => ads.ShowCollectionRewarded())
              .Then(() => adsStore.Add(command.itemKey, 1))
              .ThrowIf<ProcessedException>(() => {
                // Left compares the recorded count with priceDef.amount. Any nonzero result throws
                // ProcessedException, which skips the awards, and the final Catch maps it to
                // Processed.
                var left = adsStore.Left(command.itemKey, command.priceDef.amount);
                return left != 0;
                });

          case PriceType.Ticket:
            return Future.Value()
              .Then(() => {
                var ticketsAmount = command.priceDef.amount;
                // The balance is checked before deducting, so it cannot go negative. For example,
                // 5 tickets against a price of 3 leaves 2, while 2 tickets against 3 throws.
                if (m_account.tickets.value < ticketsAmount)
                  throw new NotEnoughCurrencyException("ticket", ticketsAmount, m_account.tickets.value);
                m_account.tickets.value -= ticketsAmount;
              });

          default:
            throw new ArgumentException("Unknown price type " + command.priceDef.type);
        }
      })
      .Then(() => Future.ForEach(command.awardDefs, award => context.ExecuteCommand(new GrantAwardCommand(award))))
      .Then(() => Future.ForEach(command.awardDefs, award => router.OpenGrab(Localization.Localize("GREAT_PURCHASE"), award, overlay: true)))
      .Then(() => Future.Value(BuyItemCommandResult.Success))
      .Catch<ProcessedException>(ex => BuyItemCommandResult.Processed);
    }

    /// <summary>
    /// Private marker that ends an ad purchase early with the Processed result. Other failures are
    /// not caught by this handler.
    /// </summary>
    private class ProcessedException : Exception {
    }
  }
}
