/*
 * View models for the roulette screen: fee text and interactable flags for gold and ticket rolls,
 * an ads-roll flag, a roller that raises roll and hands out item models with type, amount, rarity
 * and sprite, and a progress box with info and open-chest actions.
 */
using System;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.roulette {
    public interface IRouletteModel {
        IAtom<string> goldFee { get; }
        IAtom<string> ticketFee { get; }
        IAtom<bool> goldRollInteractable { get; }
        IAtom<bool> ticketRollInteractable { get; }
        IAtom<bool> canAdsRoll { get; }
        IRouletteRollerModel roller { get; }
        IRouletteSkinnerBoxViewModel skinnerBox { get; }
        void OnGoldPlay();
        void OnTicketPlay();
    }

    public interface IRouletteRollerModel {
        event Action roll;
        IRouletteRollerItemModel GetRandomItem();
        IRouletteRollerItemModel GetLastWinnedItem();
        void ReuseModel(IRouletteRollerItemModel model);
        void OnRollBegin();
        void OnRollEnd();
    }

    public interface IRouletteRollerItemModel {
        IAtom<string> type { get; }
        IAtom<string> amount { get; }
        IAtom<string> knifeRarity { get; }
        IAtom<Sprite> knifeSprite { get; }
    }

    public interface IRouletteSkinnerBoxViewModel {
        IAtom<float> progress { get; }
        IAtom<bool> hasNextAward { get; }
        IAtom<string> progressTitle { get; }
        void OnInfoClick();
        void OnOpenChest();
    }
}
