/*
 * Declares the authors screen as an animated view that adds nothing to its base.
 */
namespace Assets.game.views.authors
{
    public sealed class AuthorsView : LegacyUIAnimatedView<IAuthorsViewModel>
    {
    }
}
