/*
 * Evaluates named lists of ad rules. Rule lists are built from AdsItemDef entries through
 * CreateAction, and named integer variables are registered as getters. A list passes when every
 * rule in it passes. UseActions and ViewActions tell every rule in a list that its ad was shown or
 * viewed, so stateful rules can update. Every lookup of an unregistered name throws rather than
 * returning a default.
 */
using System;
using System.Collections.Generic;
using Assets.game.logic.ads.actions;
using Assets.game.model.ads;
using CodeWriter.Async;

namespace Assets.game.logic.ads
{
	class AdsEngine
	{
		private Dictionary<string, IAction[]> m_actions = new Dictionary<string, IAction[]>();
		private Dictionary<string, Func<int>> m_numberVariables = new Dictionary<string, Func<int>>();

		public AdsEngine()
		{
		}

		public void RegisterVariable(string name, Func<int> getter)
		{
			m_numberVariables.Add(name, getter);
		}

		/// <summary>
		/// Polls instead of subscribing. If the list fails, the check reschedules itself through
		/// Timer.Delayed every intervalSeconds, and the callback fires once, on the first passing
		/// check.
		/// </summary>
		public void OnActionsChecked(string key, float intervalSeconds, Action callback)
		{
			Action func = null;

			func = () =>
			{
				if (CheckActions(key))
				{
					callback();
				}
				else
				{
					Timer.Delayed(intervalSeconds, func);
				}
			};

			Timer.Run(func);
		}

		/// <summary>
		/// Rules are created eagerly, so an unknown type or bad rule settings throw here at
		/// registration, not at first check.
		/// </summary>
		public void RegisterActions(string key, AdsItemDef def)
		{
			var actions = new IAction[def.actions.Length];

			for (var i = 0; i < actions.Length; i++)
			{
				actions[i] = CreateAction(def.actions[i]);
			}

			m_actions.Add(key, actions);
		}

		public int GetVariable(string name)
		{
			Func<int> func;

			if (!m_numberVariables.TryGetValue(name, out func))
			{
				throw new ArgumentOutOfRangeException("name", "Variable name " + name + " not registered");
			}

			return func();
		}

		/// <summary>
		/// Logical AND that stops at the first failing rule, so later rules are not evaluated or
		/// logged. An empty list passes.
		/// </summary>
		public bool CheckActions(string name)
		{
			IAction[] actions;

			if (!m_actions.TryGetValue(name, out actions))
			{
				throw new ArgumentOutOfRangeException("name", name);
			}

			foreach (var action in actions)
			{
				if (!action.IsTrue(name))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Every rule in the list is notified, in definition order, whether or not it keeps state.
		/// </summary>
		public void UseActions(string name)
		{
			IAction[] actions;

			if (!m_actions.TryGetValue(name, out actions))
			{
				throw new ArgumentOutOfRangeException("name", name);
			}

			foreach (var action in actions)
			{
				action.OnUse();
			}
		}

		public void ViewActions(string name)
		{
			IAction[] actions;

			if (!m_actions.TryGetValue(name, out actions))
			{
				throw new ArgumentOutOfRangeException("name", name);
			}

			foreach (var action in actions)
			{
				action.OnView();
			}
		}

		/// <summary>
		/// Maps the def's type string to a rule. Any other string throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private IAction CreateAction(AdsActionDef def)
		{
			switch (def.type)
			{
				case "disable": return new DisableAction(def);
				case "compare": return new CompareNumberAction(def, this);
				case "interval_minutes": return new IntervalMinutesAction(def);
				case "roulette_gold_fee_percent": return new RouletteGoldFeePercentAction(def);
				default: throw new ArgumentOutOfRangeException("type", def.type);
			}
		}
	}
}
