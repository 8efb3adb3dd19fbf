/*
 * Rule that compares a registered engine variable, minus a stored offset, against a configured
 * value using greater_or_equal, equal or less_or_equal. With afterUse "restart", each use or view
 * stores the variable's current value as the offset, making the comparison relative to the last
 * use. A null variable name or an unknown comparison throws in the constructor. An unknown
 * afterUse throws only when the ad is used or viewed.
 */
using System;
using Assets.game.model.ads;
using CodeWriter.Logging;

namespace Assets.game.logic.ads.actions
{
	class CompareNumberAction : IAction
	{
		private interface IComp
		{
			bool IsTrue(int a, int b);
			string Stringify(int a, int b);
		}

		private class GreaterOrEqual : IComp
		{
			public bool IsTrue(int a, int b)
			{
				return a >= b;
			}

			/// <summary>
			/// Each Stringify describes the failing relation for the log, so it prints the opposite
			/// operator of IsTrue.
			/// </summary>
			public string Stringify(int a, int b)
			{
				return $"{a} < {b}";
			}
		}

		private class Equal : IComp
		{
			public bool IsTrue(int a, int b)
			{
				return a == b;
			}

			public string Stringify(int a, int b)
			{
				return $"{a} != {b}";
			}
		}

		private class LessOrEqual : IComp
		{
			public bool IsTrue(int a, int b)
			{
				return a <= b;
			}

			public string Stringify(int a, int b)
			{
				return $"{a} > {b}";
			}
		}

		private readonly AdsActionDef m_def;
		private readonly AdsEngine m_ads;
		private readonly IComp m_comp;
		/// <summary>
		/// Zero until the first restart, so the raw variable value is compared at first.
		/// </summary>
		private int m_offset;
		private int m_clampedValue;

		public CompareNumberAction(AdsActionDef def, AdsEngine ads)
		{
			m_def = def;
			m_ads = ads;

			if (def.variable == null)
			{
				throw new ArgumentNullException("variable", "null at " + name);
			}

			switch (def.comp)
			{
				case "greater_or_equal": m_comp = new GreaterOrEqual(); break;
				case "equal": m_comp = new Equal(); break;
				case "less_or_equal": m_comp = new LessOrEqual(); break;
				default: throw new ArgumentOutOfRangeException("comp", def.comp + " at " + name);
			}
		}

		public string name => m_def.name;

		public bool IsTrue(string caller)
		{
			// Example: variable game_losses with greater_or_equal 3 and restart. After a use at 5
			// losses the offset is 5, so this passes again once losses reach 8.
			m_clampedValue = GetValue() - m_offset;

			if (m_comp.IsTrue(m_clampedValue, m_def.value))
			{
				return true;
			}

			if (m_log.isDebugEnabled)
			{
				m_log.DebugFormat("{0} locked by {1}: {2}", caller, m_def.name, m_comp.Stringify(m_clampedValue, m_def.value));
			}

			return false;
		}

		/// <summary>
		/// A null afterUse leaves the offset unchanged, so the rule keeps comparing the raw
		/// variable.
		/// </summary>
		public void OnUse()
		{
			if (m_def.afterUse == "restart")
			{
				m_offset = GetValue();
			}
			else if (m_def.afterUse != null)
			{
				throw new ArgumentOutOfRangeException("afterUse", m_def.afterUse + " at " + name);
			}
		}

		/// <summary>
		/// Same handling as OnUse, so a view also restarts the count.
		/// </summary>
		public void OnView()
		{
			if (m_def.afterUse == "restart")
			{
				m_offset = GetValue();
			}
			else if (m_def.afterUse != null)
			{
				throw new ArgumentOutOfRangeException("afterUse", m_def.afterUse + " at " + name);
			}
		}

		private int GetValue()
		{
			return m_ads.GetVariable(m_def.variable);
		}

		private readonly static ILog m_log = LogManager.GetLogger("Ads");
	}
}
