/*
 * Plays sound for the throw cycle. A throw starts a flight sound chosen by the knife's mode, plus
 * a throw sound. Landing stops that flight sound and plays a fail or success sound, with a
 * perfect-flip sound added when the perfect row is at least one. The flight player is kept in a
 * field between the throw and landing callbacks.
 */
using Assets.game.logic.knivesRepo;
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.model.knife;
using CodeWriter.Audio;
using CodeWriter.Unity;
using System;

namespace Assets.game.scenes.game.gameBehaviours {
    class AudioGameBehaviour : LocalGameBehaviourBase {
        private static readonly KnivesRepo m_knifeRepo = Locator.Resolve<KnivesRepo>();
        // ---
        private AudioPlayer m_knifeFlyAudio;

        public override void PostKnifeThrowing(ILocalGame game) {
            KnifeDef knifeDef = m_knifeRepo.GetKnife(game.knife);
            // Uses the mode from the knife definition, not the game's current mode; KNIFE_FLY is
            // indexed by that mode's position in AllKnifeModes, so both lists must keep the same
            // order.
            int index = Array.IndexOf(KnifeUtils.AllKnifeModes, knifeDef.mode);
            m_knifeFlyAudio = Audio.GetPlayer(Defines.Audio.KNIFE_FLY[index]);
            m_knifeFlyAudio.Play();
            Audio.GetPlayer(Defines.Audio.KNIFE_THROW).Play();
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo) {
            // The flight player is only set by a throw, so it is null if a landing comes before
            // any throw.
            if (m_knifeFlyAudio != null) {
                m_knifeFlyAudio.Stop();
            }

            Audio.GetPlayer(Defines.Audio.KNIFE_GROUND_FAIL).Play();
        }

        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) {
            if (m_knifeFlyAudio != null) {
                m_knifeFlyAudio.Stop();
            }

            Audio.GetPlayer(Defines.Audio.KNIFE_GROUND_SUCCESS).Play();

            bool isPerfectFlip = info.perfectRow >= 1;
            if (isPerfectFlip) {
                Audio.GetPlayer(Defines.Audio.PERFECT_FLIP).Play();
            }
        }
    }
}
