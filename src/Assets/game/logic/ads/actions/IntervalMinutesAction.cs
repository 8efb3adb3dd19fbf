/*
 * Rule that limits shows to countPerInterval within a window of value minutes. It keeps a slot
 * array of show times and passes when the oldest slot is at least value minutes old. Each use
 * overwrites the oldest slot with the current time, and the array is saved under serializeAs when
 * that is set. A negative value throws in the constructor.
 */
using System;
using Assets.game.model.ads;
using CodeWriter.Logging;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.ads.actions
{
	class IntervalMinutesAction : IAction
	{
		private readonly AdsActionDef m_def;
		/// <summary>
		/// Starts as a single MinValue slot, so a fresh rule passes on its first check.
		/// </summary>
		private DateTime[] m_times;
		private readonly IStorage m_storage = Locator.Resolve<IStorage>();

		public IntervalMinutesAction(AdsActionDef def)
		{
			m_def = def;

			// The saved array may have any length. It is resized to countPerInterval on the next
			// use.
			if (m_def.serializeAs != null && m_storage.HasKey(m_def.serializeAs))
			{
				m_times = AtomStorage.ParseDateTimeArray(m_storage.GetString(m_def.serializeAs, string.Empty));
			}
			else
			{
				m_times = new[] { DateTime.MinValue };
			}

			if (def.value < 0)
			{
				throw new ArgumentOutOfRangeException("value", def.value + " at " + name);
			}
		}

		public string name => m_def.name;

		/// <summary>
		/// Uses local time through DateTime.Now, on both the check and the stored use times.
		/// </summary>
		public bool IsTrue(string caller)
		{
			var timeSpan = DateTime.Now - GetMinWatchTime();

			if (timeSpan.TotalMinutes >= m_def.value)
			{
				return true;
			}

			if (m_log.isDebugEnabled)
			{
				m_log.DebugFormat("{0} locked by {1}: {2} < {3}", caller, m_def.name, Math.Round(timeSpan.TotalMinutes, 2), m_def.value);
			}

			return false;
		}

		public void OnUse()
		{
			SetLastWatchTime(DateTime.Now);
		}

		public void OnView()
		{
		}

		private DateTime GetMinWatchTime()
		{
			var index = GetMinDateIndex(m_times);

			if (index == -1)
			{
				return DateTime.MinValue;
			}
			else
			{
				return m_times[index];
			}
		}

		private void SetLastWatchTime(DateTime dt)
		{
			// Resize pads new slots with default DateTime, which is MinValue, so they are the
			// oldest and get filled first. Example: with countPerInterval 3 and value 60, three
			// uses fill the slots, and a fourth show waits until the earliest is 60 minutes old.
			System.Array.Resize(ref m_times, m_def.countPerInterval);

			var index = GetMinDateIndex(m_times);

			m_times[index] = dt;

			if (m_def.serializeAs != null)
			{
				if (m_log.isDebugEnabled)
				{
					m_log.DebugFormat("Save {0} as {1}", m_def.name, m_def.serializeAs);
				}
				
				m_storage.SetString(m_def.serializeAs, AtomStorage.Stringify(m_times));
			}
		}

		private static int GetMinDateIndex(DateTime[] arr)
		{
			var index = -1;

			for (var i = 0; i < arr.Length; i++)
			{
				if (index == -1 || arr[i] < arr[index])
				{
					index = i;
				}
			}

			return index;
		}

		private readonly static ILog m_log = LogManager.GetLogger("Ads");
	}
}
