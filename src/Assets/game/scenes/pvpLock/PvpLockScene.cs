/*
 * Gates PvP behind completed knife sets: the count of sets whose collected atom is true is
 * compared with COLLECTIONS_NEED, and the scene shows that count against the need in a localized
 * message with a close action.
 */
using System.Linq;
using Assets.game.interactors;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.views.pvpLock;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Unity;

namespace Assets.game.scenes.pvpLock
{
    class PvpLockScene : SingleViewScene<PvpLockView, IPvpLockModel>
    {
        // knife sets the player has to collect before PvP opens (PVP_VIEW_HAVE_COLLECTION current/need)
        public const int COLLECTIONS_NEED = 1;

        public PvpLockScene()
        {
            CreateView(Defines.UI.PvpLock, new PvpLockModel
            {
                text = Atom.Func(() => Localization.Localize("PVP_VIEW_HAVE_COLLECTION", "current", CollectionsComplete(), "need", COLLECTIONS_NEED)),
                onClose = () => router.RouteBack(this)
            });
        }

        /// <summary>
        /// Static, so callers can check it without the scene; each read resolves the services and
        /// recounts. With COLLECTIONS_NEED at 1, zero completed sets locks and one or more unlocks.
        /// </summary>
        public static bool isLocked
        {
            get { return CollectionsComplete() < COLLECTIONS_NEED; }
        }

        private static int CollectionsComplete()
        {
            var knifeSetsInteractor = Locator.Resolve<KnifeSetsInteractor>();
            return Locator.Resolve<KnifeSetsRepo>().GetKnifeSets().Count(s => knifeSetsInteractor.IsCollected(s).value);
        }
    }
}
