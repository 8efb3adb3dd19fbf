/*
 * Persistent named integer counters. Each one is loaded lazily from storage under "as." plus the
 * key and then cached as an Atom.
 */
using System;
using System.Collections.Generic;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.adsStore
{
	public class AdsStore
	{
		private readonly IStorage m_storage = Locator.Resolve<IStorage>();
		private Dictionary<string, CodeWriter.Async.Atom<int>> m_values = new Dictionary<string, CodeWriter.Async.Atom<int>>();

		public AdsStore()
		{
		}

		public void Add(string key, int valueToAdd)
		{
			GetAtom(key).value += valueToAdd;
		}

		/// <summary>
		/// Remaining amount toward a target, never negative. If the stored count is 3, Left(key, 5)
		/// gives 2; if it is 7, it gives 0.
		/// </summary>
		public int Left(string key, int value)
		{
			return Math.Max(0, value - GetAtom(key).value);
		}

		/// <summary>
		/// The first access creates and caches the atom, so later calls for a key share one
		/// instance.
		/// </summary>
		private CodeWriter.Async.Atom<int> GetAtom(string key)
		{
			CodeWriter.Async.Atom<int> atom;

			if (!m_values.TryGetValue(key, out atom))
			{
				atom = AtomStorage.IntValue(m_storage, "as." + key, 0);
				m_values.Add(key, atom);
			}

			return atom;
		}
	}
}
