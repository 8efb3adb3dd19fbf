/*
 * Keeps the player's persistent account state: currency, best scores, active and owned levels and
 * knives, revealed knife sets, purchase flag and roulette fee positions. Each value is an Atom
 * bound to a short storage key, with the matching LocalAccountSettings field passed as its
 * default. The two spin fees are not stored themselves; they are derived atoms that look up the
 * settings fee tables at the stored index atoms. The increment methods advance those indexes, so
 * the fees follow automatically. Best scores are also tracked per knife mode in a dictionary
 * filled once in the constructor.
 */
using System.Linq;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.logic.account.local
{
	public sealed  class LocalAccount : IAccount
	{
		/// <summary>
		/// Field initializers run before the constructor body, so storage is already resolved when
		/// the atoms below are bound to it.
		/// </summary>
		private readonly IStorage m_storage = Locator.Resolve<IStorage>();
		private readonly LocalAccountSettings m_settings;

		public LocalAccount(LocalAccountSettings settings)
		{
			m_settings = settings;

			// The storage keys here are the persisted identity of each value; renaming one makes a
			// saved account look empty for that value.
			m_spinGoldFeeIndex = AtomStorage.IntValue(m_storage, "sg", settings.m_initialSpinGoldFeeIndex);
			m_spinTicketsFeeIndex = AtomStorage.IntValue(m_storage, "st", settings.m_initialSpinTicketFeeIndex);
			bestScore = AtomStorage.IntValue(m_storage, "best", 0);
			gold = AtomStorage.IntValue(m_storage, "gold", settings.m_initialGold);
			tickets = AtomStorage.IntValue(m_storage, "tickets", settings.m_iitialTickets);
			activeLevel = AtomStorage.StringValue(m_storage, "al", settings.m_initialActiveLevel);
			activeKnife = AtomStorage.StringValue(m_storage, "ak", settings.m_initialActiveKnife);
			knives = AtomStorage.StringArrayValue(m_storage, "k", settings.m_initialKnives);
			levels = AtomStorage.StringArrayValue(m_storage, "l", settings.m_initialLevels);
			m_grabbedKnifeSets = AtomStorage.StringArrayValue(m_storage, "uks", settings.m_initialRevealedKnifeSets);
			hasPurchases = AtomStorage.BoolValue(m_storage, "hasp", false);

			// The fee is read through the index atom on each evaluation. For example, with fees
			// {10, 25, 50} and a stored index 1, spinGoldFee is 25.
			spinGoldFee = Atom.Func(
				() => settings.m_rouletteSpinGoldFee[m_spinGoldFeeIndex.value],
				AtomRefreshStrategy.OnListenerChanged);

			spinTicketsFee = Atom.Func(
				() => settings.m_rouletteSpinTicketFee[m_spinTicketsFeeIndex.value],
				AtomRefreshStrategy.OnListenerChanged);

			// One atom per knife mode, keyed by "bestKM" plus the enum's integer value, so a mode
			// whose value is 2 is saved under "bestKM2".
			foreach (var knifeMode in Assets.game.model.knife.KnifeUtils.AllKnifeModes)
			{
				m_bestScoreByKnifeMode.Add(knifeMode, AtomStorage.IntValue(m_storage, "bestKM" + (int)knifeMode, 0));
			}
		}

		public Atom<int> bestScore { get; private set; }
		public Atom<int> gold { get; private set; }
		public Atom<int> tickets { get; private set; }
		public Atom<string> activeLevel { get; private set; }
		public Atom<string> activeKnife { get; private set; }
		public Atom<string[]> knives { get; private set; }
		public Atom<string[]> levels { get; private set; }
		private Atom<string[]> m_grabbedKnifeSets;

		public IAtom<string[]> grabbedKnifeSets => m_grabbedKnifeSets;

		public IAtom<int> spinGoldFee { get; private set; }
		public IAtom<int> spinTicketsFee { get; private set; }
		private Atom<int> m_spinGoldFeeIndex;
		private Atom<int> m_spinTicketsFeeIndex;
		public Atom<bool> hasPurchases { get; private set; }
		private readonly System.Collections.Generic.Dictionary<Assets.game.model.knife.KnifeMode, Atom<int>> m_bestScoreByKnifeMode = new System.Collections.Generic.Dictionary<game.model.knife.KnifeMode, Atom<int>>();

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a mode that was not in
		/// AllKnifeModes when the account was built.
		/// </summary>
		public Atom<int> BestScoreByKnifeMode(game.model.knife.KnifeMode knifeMode)
		{
			return m_bestScoreByKnifeMode[knifeMode];
		}

		public void IncrementGoldFeeIndex()
		{
			// Clamped to the last table entry, so the fee stops rising at the end of the table.
			// With 3 fees, index 2 stays 2 and the fee stays at fees[2].
			m_spinGoldFeeIndex.value = System.Math.Min(m_spinGoldFeeIndex.value + 1, m_settings.m_rouletteSpinGoldFee.Length - 1);
		}

		public void IncrementTicketFeeIndex()
		{
			m_spinTicketsFeeIndex.value = System.Math.Min(m_spinTicketsFeeIndex.value + 1, m_settings.m_rouletteSpinTicketFee.Length - 1);
		}

		public void AddGrabbedKnifeSet(string knifeSet)
		{
			// Union drops duplicates, so adding a set that is already present keeps the contents
			// the same. The atom still receives a new array.
			m_grabbedKnifeSets.value = m_grabbedKnifeSets.value.Union(new [] { knifeSet }).ToArray();
		}
	}
}
