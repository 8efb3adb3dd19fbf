/*
 * Empty marker interface for interactors; it declares no members.
 */
namespace Assets.game.interactors
{
    public interface IInteractor
    {
    }
}
