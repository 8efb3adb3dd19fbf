/*
 * Declares one empty model interface, with no members at all.
 */
namespace Assets.game.views.authors
{
    public interface IAuthorsViewModel
    {
    }
}
