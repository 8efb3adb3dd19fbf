/*
 * Looks up a knife set by the key given to the constructor, reveals it through
 * RevealKnifeSetCommand, and then shows the set's award in a grab screen. The lookup runs inside
 * Future.Run, so it happens when the command executes rather than when it is built. The reveal
 * finishes before the grab screen opens.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.commands;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.model.knifeSet;
using Localization = CodeWriter.Localization;

namespace Assets.game.scenes.commands
{
    internal class GrabKnifeSetAwardCommand
    {
        private readonly KnifeSetsRepo m_knifeSetRepo = Locator.Resolve<KnifeSetsRepo>();
        private IAppContext m_context = Locator.Resolve<IAppContext>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
        
        private readonly string m_knifeSet;

        public GrabKnifeSetAwardCommand(string knifeSet)
        {
            m_knifeSet = knifeSet;
        }

        public Future Execute()
        {
            return
                Future
                    .Run(() =>
                    {
                        KnifeSetDef knifeSetDef = m_knifeSetRepo.GetKnifeSet(m_knifeSet);
                        return Future
                            .Value()
                            .Then(() =>
                            {
                                // The reveal command receives the key from the looked-up
                                // definition, not the constructor string.
                                return m_context.ExecuteCommand(new RevealKnifeSetCommand(knifeSetDef.key));
                            })
                            .Then(() =>
                            {
                                return
                                    m_router.OpenGrab(Localization.Localization.Localize("YOUR_AWARD"), knifeSetDef.award, true);
                            });
                    });
        }
    }
}
