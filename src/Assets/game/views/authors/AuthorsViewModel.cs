/*
 * Empty model for the authors screen that only implements its interface.
 */
namespace Assets.game.views.authors
{
    public class AuthorsViewModel : IAuthorsViewModel
    {
    }
}
