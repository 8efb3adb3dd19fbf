/*
 * Rule that passes only while the player's gold is below the roulette gold spin fee but above the
 * fraction percent of that fee. Use and view do nothing.
 */
using System;
using Assets.game.model.ads;
using CodeWriter.Logging;
using CodeWriter.Unity;

namespace Assets.game.logic.ads.actions
{
	class RouletteGoldFeePercentAction : IAction
	{
		private readonly AdsActionDef m_def;
		private readonly account.IAccount m_account = Locator.Resolve<account.IAccount>();
		
		public RouletteGoldFeePercentAction(AdsActionDef def)
		{
			m_def = def;

			if (def.percent <= 0f)
			{
				throw new ArgumentOutOfRangeException("percent", def.percent + " at " + name);
			}
		}

		public string name => m_def.name;

		public bool IsTrue(string caller)
		{
			var gold = m_account.gold.value;
			var spinGoldFee = m_account.spinGoldFee.value;
			// Percent works as a fraction of the fee. With fee 100 and percent 0.5, the threshold
			// is 50, and the rule passes for gold from 51 to 99.
			var percent = spinGoldFee * m_def.percent;

			if (gold < spinGoldFee && gold > percent)
			{
				return true;
			}

			if (m_log.isDebugEnabled)
			{
				m_log.DebugFormat("{0} locked by {1} : {2} < {3}", caller, m_def.name, gold, percent);
			}

			return false;
		}

		public void OnUse()
		{
		}

		public void OnView()
		{
		}

		private readonly static ILog m_log = LogManager.GetLogger("Ads");
	}
}
