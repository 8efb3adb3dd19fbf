/*
 * Copies five ad settings out of a config node by key, passing string.Empty as each lookup's
 * default.
 */
using OEPFramework;

namespace Assets.game.model.ads {
    public class AdmobAdsDef {
        public string appID;
        public string interstitialAdUnitID;
        public string rewardedAdUnitID;
        public string bannerAdUnitID;
        /// <summary>
        /// Read from the appodeal key, while the other fields use *_id keys.
        /// </summary>
        public string appodealKey;

        public AdmobAdsDef(RawNode config) {
            appID = config.GetString("app_id", string.Empty);
            interstitialAdUnitID = config.GetString("interstitial_unit_id", string.Empty);
            rewardedAdUnitID = config.GetString("rewarded_unit_id", string.Empty);
            bannerAdUnitID = config.GetString("banner_unit_id", string.Empty);
            appodealKey = config.GetString("appodeal", string.Empty);
        }
    }
}
