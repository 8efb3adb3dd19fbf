/*
 * Marker interfaces with no members; the generic form records the result type a command produces.
 */
namespace Assets.game
{
    public interface ICommand
    {
    }

    public interface ICommand<TResult> : ICommand
    {
    }
}
