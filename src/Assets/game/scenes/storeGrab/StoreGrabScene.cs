/*
 * Award claim screen for a single AwardDef. The overlay flag picks the StoreGrab or QuestGrab
 * prefab. The view model shows the amount, a type key and, depending on the award type, a knife or
 * level preview. A theme plays from construction until grab or drop, and Grab applies the award by
 * type before invoking the caller's callback.
 */
using System;
using Assets.game.commands;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.model.shared.award;
using Assets.game.views.storeGrab;
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.storeGrab
{
    class StoreGrabScene : SingleViewScene<StoreGrabView, IStoreGrabModel>
    {
        private readonly AwardDef m_def;
        private readonly Action m_onGrab;
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
        private readonly AudioPlayer m_theme = Audio.GetPlayer(Defines.Audio.STORE_GRAB);
        public StoreGrabScene(string title, AwardDef def, Action onGrab, bool overlay)
        {
            m_def = def;
            m_onGrab = onGrab;
            CreateView(overlay ? Defines.UI.StoreGrab : Defines.UI.QuestGrab, new StoreGrabModel
            {
                
                title = Atom.Value(title),
                currencyAmount = Atom.Func(()=>Localization.Localize("AWARD_AMOUNT", "num", m_def.amount)), 
                currencyIcon = Atom.Value(AwardUtils.GetAwardTypeKey(m_def.type)),
                knifeIcon = Atom.Func(()=>m_def.type == AwardType.Knife ? m_resources.LoadSprite(m_knivesRepo.GetKnife(m_def.awardKey).preview) : null),
                levelPreview = Atom.Func(()=>m_def.type == AwardType.Level ? m_resources.LoadSprite(m_levelsRepo.GetLevel(m_def.awardKey).preview) : null),
                onGrab = Grab
            });

            m_theme.Play();
        }

        protected override void OnDrop()
        {
            base.OnDrop();
            // Stopping here covers a drop without a grab; after a grab, Stop is called a second
            // time.
            m_theme.Stop();
        }

        private void Grab(Vector2 position)
        {
            // Gold and Ticket go to SimulateCurrency with the given position, and Knife and Level
            // fire activation commands without waiting on them. Other types apply nothing, but the
            // theme still stops and the callback is still invoked.
            switch (m_def.type)
            {
                case AwardType.Gold:
                    SimulateCurrency("gold", m_def.amount, position); 
                    break;
                    
                case AwardType.Ticket:
                    SimulateCurrency("ticket", m_def.amount, position);
                    break;

                case AwardType.Knife:
                    context.ExecuteCommand(new ActivateKnifeCommand(m_def.awardKey));
                    break;
                case AwardType.Level:
                    context.ExecuteCommand(new ActivateLevelCommand(m_def.awardKey));
                    break;
            }

            m_theme.Stop();
            m_onGrab.Invoke();
        }
    }
}
