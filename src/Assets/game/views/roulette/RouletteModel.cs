/*
 * Holds the roulette screen's bindable values, child models and play callbacks. OnGoldPlay and
 * OnTicketPlay pass button clicks on to the assigned actions through ActionExtensions.TryInvoke.
 */
using CodeWriter.Async;
using Assets.utils;
using System;

namespace Assets.game.views.roulette {
    public class RouletteModel : IRouletteModel {
        public IRouletteSkinnerBoxViewModel skinnerBox { get; set; }
        public IAtom<bool> canAdsRoll { get; set; }
        public IAtom<string> goldFee { get; set; }
        public IAtom<bool> goldRollInteractable { get; set; }
        public IRouletteRollerModel roller { get; set; }
        public IAtom<string> ticketFee { get; set; }
        public IAtom<bool> ticketRollInteractable { get; set; }
        public Action onGoldPlay { get; set; }
        public Action onTicketPlay { get; set; }

        /// <summary>
        /// RouletteView's gold button calls this; the play logic is whatever onGoldPlay is set to.
        /// </summary>
        public void OnGoldPlay() {
            ActionExtensions.TryInvoke(onGoldPlay);
        }

        public void OnTicketPlay() {
            ActionExtensions.TryInvoke(onTicketPlay);
        }
    }
}
