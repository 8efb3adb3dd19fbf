/*
 * Reads the advertising section of a config into one AdsItemDef per placement, each holding an
 * award int array and a list of actions. AdsDef looks up eleven fixed child nodes by name and
 * builds an item from each. AdsItemDef reads the fields of one such child node.
 */
using OEPFramework;

namespace Assets.game.model.ads
{
	public class AdsDef
	{
		public AdsItemDef cacheInterstitial;
		public AdsItemDef cacheRewarded;
		public AdsItemDef startVideoInterstitial;
		public AdsItemDef gameInterstitial;
		public AdsItemDef gameRewarded;
		public AdsItemDef rouletteRewarded;
		public AdsItemDef collectionRewarded;
		public AdsItemDef dailybonusRewarded;
		public AdsItemDef skipQuestRewarded;
		public AdsItemDef continueAfterFailRewarded;
		public AdsItemDef banner;

		public AdsDef(RawNode config)
		{
			// Field names differ from config keys in places: startVideoInterstitial reads
			// "startVideo", skipQuestRewarded reads "skip_quest" and continueAfterFailRewarded
			// reads "continue_after_fail". Renaming a config key means editing the matching line
			// here.
			this.cacheInterstitial = new AdsItemDef(config.GetNode("__cache__interstitial", '/'));
			this.cacheRewarded = new AdsItemDef(config.GetNode("__cache__rewarded", '/'));
			this.startVideoInterstitial = new AdsItemDef(config.GetNode("startVideo", '/'));
			this.gameInterstitial = new AdsItemDef(config.GetNode("game_interstitial", '/'));
			this.gameRewarded = new AdsItemDef(config.GetNode("game_rewarded", '/'));
			this.rouletteRewarded = new AdsItemDef(config.GetNode("roulette_rewarded", '/'));
			this.collectionRewarded = new AdsItemDef(config.GetNode("collection_rewarded", '/'));
			this.dailybonusRewarded = new AdsItemDef(config.GetNode("dailybonus_rewarded", '/'));
			this.skipQuestRewarded = new AdsItemDef(config.GetNode("skip_quest", '/'));
			this.continueAfterFailRewarded = new AdsItemDef(config.GetNode("continue_after_fail", '/'));
			this.banner = new AdsItemDef(config.GetNode("banner", '/'));
		}
	}

	public class AdsItemDef
	{
		public AdsActionDef[] actions;
		public int[] award;

		public AdsItemDef(RawNode config)
		{
			this.award = config.GetIntArray("award");
			// Each element of "actions" becomes one AdsActionDef through the factory lambda.
			this.actions = config.GetArray<AdsActionDef>("actions", (c) => new AdsActionDef(c));
	    }
	}
}
