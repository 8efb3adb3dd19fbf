/*
 * Rule that always blocks its placement: IsTrue always returns false after a debug log naming the
 * rule, and use and view do nothing.
 */
using Assets.game.model.ads;
using CodeWriter.Logging;

namespace Assets.game.logic.ads.actions
{
	class DisableAction : IAction
	{
		private readonly AdsActionDef m_def;

		public DisableAction(AdsActionDef def)
		{
			m_def = def;
		}

		public bool IsTrue(string caller)
		{
			if (m_log.isDebugEnabled)
			{
				m_log.DebugFormat("{0} locked by {1}", caller, m_def.name);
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
