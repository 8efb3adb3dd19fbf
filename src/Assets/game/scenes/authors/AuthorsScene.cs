/*
 * Opens the authors screen as a single view backed by a new AuthorsViewModel.
 */
using Assets.game.views.authors;

namespace Assets.game.scenes.authors
{
	class AuthorsScene : SingleViewScene<AuthorsView, IAuthorsViewModel>
	{
		public AuthorsScene()
		{
			CreateView(Defines.UI.Authors, new AuthorsViewModel());
        }
	}
}
