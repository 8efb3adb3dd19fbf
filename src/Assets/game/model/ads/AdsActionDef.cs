/*
 * Holds one ad action's settings, read from a config node by snake_case keys.
 */
using OEPFramework;

namespace Assets.game.model.ads {
    public class AdsActionDef {
        public string name;

        public string type;

        public string comp;
        public string variable;
        public int value;

        public string afterUse;
        public string afterView;
        public int countPerInterval;
        public string serializeAs;
        public float percent;

        public AdsActionDef(RawNode config) {
            // name and type default to an empty string. comp, variable, afterUse, afterView and
            // serializeAs default to null, so their absence can be tested.
            name = config.GetString("name", string.Empty);
            type = config.GetString("type", string.Empty);
            comp = config.GetString("comp", null);
            variable = config.GetString("variable", null);
            value = config.GetInt("value");
            afterUse = config.GetString("after_use", null);
            afterView = config.GetString("after_view", null);
            // countPerInterval defaults to 1; value and percent are read with no explicit default.
            countPerInterval = config.GetInt("count_per_interval", 1);
            serializeAs = config.GetString("serialize_as", null);
            percent = config.GetFloat("percent");
        }
    }
}
