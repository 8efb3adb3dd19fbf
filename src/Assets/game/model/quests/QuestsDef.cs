/*
 * Reads quest gold values and a table of extra awards keyed by integer. Each table entry is an
 * AwardDef array built from a config array in index order.
 */
using System.Collections.Generic;
using Assets.game.model.shared.award;
using OEPFramework;

namespace Assets.game.model.quests
{
	public class QuestsDef
	{
		public int awardGold;
		public int skipGold;
		public int skipGoldProgression;
		public Dictionary<int, AwardDef[]> extraAwards = new Dictionary<int, AwardDef[]>();

		public QuestsDef(RawNode config)
		{
			awardGold = config.GetInt("award_gold", 0);

			skipGold = config.GetInt("skip_gold", 0);
			skipGoldProgression = config.GetInt("skip_gold_progression", 0);

			var extraAwardsNode = config.GetNode("extra_awards", '/');

			foreach (var kv in extraAwardsNode.dictionary)
			{
				var node = extraAwardsNode.GetNode(kv.Key, '/');
				var list = node.array;
				var array = new AwardDef[list.Count];

				for (var i = 0; i < array.Length; i += 1)
					array[i] = new AwardDef(node.GetNode(i));

				// Keys must parse as integers, or int.Parse throws. Keys such as "1" and "01" both
				// parse to 1, so Add would throw on the second one.
				extraAwards.Add(int.Parse(kv.Key), array);
			}
		}
	}
}
