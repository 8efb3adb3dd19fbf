/*
 * Data for one roller cell: type picks what RouletteRollerItemView shows, and the other atoms fill
 * that content.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.roulette {
    public class RouletteRollerItemModel : IRouletteRollerItemModel {
        public IAtom<string> amount { get; set; }
        public IAtom<string> knifeRarity { get; set; }
        public IAtom<Sprite> knifeSprite { get; set; }
        public IAtom<string> type { get; set; }
    }
}
