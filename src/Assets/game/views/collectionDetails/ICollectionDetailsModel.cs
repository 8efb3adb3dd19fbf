/*
 * Details of one knife. Its flags, texts, sprites and speed flags are atoms, and callbacks cover
 * buying, selecting, closing, paging and the skill. The isFirst and isLast flags pair with next
 * and previous.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collectionDetails
{
	public interface ICollectionDetailsModel
	{
		IAtom<bool> isFirst { get; }
		IAtom<bool> isLast { get; }
		IAtom<bool> revealed { get; }
		IAtom<bool> selected { get; }
		IAtom<bool> canBuy { get; }
		IAtom<string> knifeRarity { get; }
		IAtom<string> price { get; }
		IAtom<string> requirement { get; }
		IAtom<Sprite> knifeSprite { get; }
		IAtom<Sprite> skillIcon { get; }
		IAtom<bool[]> speeds { get; }
		void OnBuyClick();
		void OnCloseClick();
		void OnNextClick();
		void OnPrevClick();
		void OnSelectClick();
		void OnSkillClick();
	}
}
