/*
 * Result of buying an item: Success or Processed.
 */
namespace Assets.game.commands {
  public enum BuyItemCommandResult {
    Success,
    Processed
  }
}
