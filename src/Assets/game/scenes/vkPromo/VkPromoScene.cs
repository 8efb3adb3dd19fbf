/*
 * Runs a VK promotion: a one-time award for signing in to VK, then a repeating award each time the
 * number of app friends reaches a rising requirement. Progress sits in two storage values, whether
 * the login award was taken and how many friend awards were taken; the requirement is derived from
 * config and that count, and Grab grants the due award through a command and then shows it.
 */
using System;
using Assets.game.commands;
using Assets.game.logic;
using Assets.game.model.vkpromo;
using Assets.game.views.vkPromo;
using CodeWriter.Async;
using CodeWriter.Config;
using CodeWriter.Localization;
using CodeWriter.Storage;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.vkPromo
{
    class VkPromoScene : SingleViewScene<VKPromoView, IVkPromoModel>
    {
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly VkPromoDef m_def = new VkPromoDef(Locator.Resolve<IConfig>().GetRawNode(Defines.Config.VkPromo));
        private readonly VkSession m_session = new VkSession();
        private readonly Atom<bool> m_loginAwardGrabbed;
        private readonly Atom<int> m_friendAwardsGrabbed;
        private readonly IAtom<int> m_friendsRequired;

        public VkPromoScene()
        {
            // Both atoms come from IStorage under these keys, so the scene reads progress kept
            // there rather than holding it itself.
            m_loginAwardGrabbed = m_storage.BoolValue("vk.la");
            m_friendAwardsGrabbed = m_storage.IntValue("vk.fa");
            // The requirement grows linearly: with an initial 5 and a step of 3 it is 5, then 8
            // after one friend award, then 11.
            m_friendsRequired = Atom.Func(() => m_def.friendsRequiredInitial + m_def.friendsRequiredStep * m_friendAwardsGrabbed.value);

            // Grabbing needs a VK user and either the login award untaken or at least
            // friendsRequired friends. The counter caps current at the requirement, so 12 friends
            // against 8 shows 8 of 8; userList lists friends only.
            CreateView(Defines.UI.VkPromo, new VkPromoModel
            {
                loginRequired = Atom.Func(() => m_session.user.value == null),
                canGrab = Atom.Func(() => m_session.user.value != null
                    && (!m_loginAwardGrabbed.value || m_session.friends.value.Length >= m_friendsRequired.value)),
                questMessage = Atom.Func(() => Localization.Localize("VKPROMO_QUEST", "num", m_friendsRequired.value)),
                questCounter = Atom.Func(() => Localization.Localize("QUEST_PROGRESS",
                    "current", Math.Min(m_session.friends.value.Length, m_friendsRequired.value),
                    "total", m_friendsRequired.value)),
                userName = Atom.Func(() => m_session.user.value != null ? m_session.user.value.name : string.Empty),
                userAvatar = Atom.Value<Texture2D>(null),
                userList = new VKUserListModel { users = Atom.Func(() => m_session.GetUserModels(false)) },
                onLoginClick = m_session.Login,
                onLogoutClick = m_session.Logout,
                onGrabClick = Grab
            });
        }

        /// <summary>
        /// All three top-bar elements are shown here, unlike the VK leaderboard.
        /// </summary>
        protected override bool? backButtonVisible { get { return true; } }
        protected override bool? goldVisible { get { return true; } }
        protected override bool? ticketsVisible { get { return true; } }

        // the login award first, then one invite award each time enough friends play
        private void Grab()
        {
            // The flag is read before it changes, so the first grab pays loginAward and later ones
            // pay friendInviteAward; each later grab raises the count, and with it the next
            // requirement, before the award is granted.
            var award = m_loginAwardGrabbed.value ? m_def.friendInviteAward : m_def.loginAward;
            if (m_loginAwardGrabbed.value)
                m_friendAwardsGrabbed.value++;
            else
                m_loginAwardGrabbed.value = true;

            // The grab popup opens through Then on the GrantAwardCommand future, after the
            // command's future completes.
            Execute(() => context.ExecuteCommand(new GrantAwardCommand(award))
                .Then(() => router.OpenGrab(Localization.Localize("YOUR_AWARD"), award)));
        }
    }
}
