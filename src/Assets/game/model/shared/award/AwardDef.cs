/*
 * Models a single award as a type plus either an amount, for gold and tickets, or a key, for
 * knives and levels. AwardUtils maps the four type names to enum values and back, and the config
 * constructor uses it to parse the "type" string. Factory methods build each kind directly,
 * ToString formats by kind, and Equals compares only the field that matters for the kind.
 */
using System;
using OEPFramework;

namespace Assets.game.model.shared.award
{
	public enum AwardType
	{
		Gold,
		Ticket,
		Knife,
		Level
	}

	public class AwardDef : IEquatable<AwardDef>
	{
		public AwardType type;
		public int amount;
		public string awardKey;

		public AwardDef()
		{
		}

		public AwardDef(RawNode config)
		{
			// An absent or unknown type string reaches GetAwardType's default branch and throws
			// ArgumentOutOfRangeException, so every award node needs a valid type.
			type = AwardUtils.GetAwardType(config.GetString("type", string.Empty));
			// amount defaults to 1, so a knife or level award read without an amount still counts
			// as one.
			amount = config.GetInt("amount", 1);
			// awardKey takes "knife" if present, else "level", else empty. The inner lookup always
			// runs first to supply the fallback, and if both keys are set "knife" wins.
			awardKey = config.GetString("knife", config.GetString("level", string.Empty));
		}

		public static AwardDef NewGoldAward(int amount)
		{
			return new AwardDef {type = AwardType.Gold, amount = amount};
		}

		public static AwardDef NewTicketAward(int amount)
		{
			return new AwardDef {type = AwardType.Ticket, amount = amount};
		}

		public static AwardDef NewKnifeAward(string knife)
		{
			return new AwardDef {type = AwardType.Knife, awardKey = knife};
		}

		public static AwardDef NewLevelAward(string level)
		{
			return new AwardDef {type = AwardType.Level, awardKey = level};
		}

		public override string ToString()
		{
			switch (type)
			{
				case AwardType.Gold:
				case AwardType.Ticket:
					// For example, a gold award of 50 prints as [Gold: amount=50].
					return string.Format("[{0}: amount={1}]", type, amount);
				case AwardType.Knife:
					return string.Format("[{0}: knife={1}]", type, awardKey);
				case AwardType.Level:
					return string.Format("[{0}: level={1}]", type, awardKey);
				default:
					return base.ToString();
			}
		}

		public bool Equals(AwardDef other)
		{
			// Gold and Ticket compare only amount, Knife and Level only awardKey. For example,
			// Gold 10 with awardKey "a" equals Gold 10 with awardKey "b".
			if (type != other.type)
				return false;

			switch (type)
			{
				case AwardType.Gold:
				case AwardType.Ticket:
					return amount == other.amount;

				default:
					return awardKey == other.awardKey;
			}
		}
	}

	public static class AwardUtils
	{
		/// <summary>
		/// GetAwardTypeKey and GetAwardType are inverses over the four types, and both throw
		/// ArgumentOutOfRangeException for anything else.
		/// </summary>
		public static string GetAwardTypeKey(AwardType type)
		{
			switch (type)
			{
				case AwardType.Gold:
					return "gold";
				case AwardType.Ticket:
					return "ticket";
				case AwardType.Knife:
					return "knife";
				case AwardType.Level:
					return "level";

				default:
					throw new System.ArgumentOutOfRangeException("type");
			}
		}

		public static AwardType GetAwardType(string key)
		{
			switch (key)
			{
				case "gold":
					return AwardType.Gold;
				case "ticket":
					return AwardType.Ticket;
				case "knife":
					return AwardType.Knife;
				case "level":
					return AwardType.Level;

				default:
					throw new System.ArgumentOutOfRangeException("key");
			}
		}
	}
}
