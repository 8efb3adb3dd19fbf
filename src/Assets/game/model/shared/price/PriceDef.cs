/*
 * A price type and amount, read from config with free and 0 as the defaults.
 */
using System;
using OEPFramework;

namespace Assets.game.model.shared.price
{
	public enum PriceType
	{
		Free,
		Ads,
		IAP,
		Tickets,

		/// <summary>
		/// Each alias shares its target's value, so parsing "ruby" or "ticket" gives Tickets.
		/// </summary>
		Ad = Ads,
		Ruble = IAP,
		Ticket = Tickets,
		Ruby = Tickets
	}

	public class PriceDef
	{
		public PriceType type;
		public int amount;

		public PriceDef()
		{
		}

		public PriceDef(RawNode config)
		{
			type = (PriceType)Enum.Parse(typeof(PriceType), config.GetString("type", "free"), true);
			amount = config.GetInt("amount", 0);
		}

		/// <summary>
		/// An IAP price with its amount left at 0.
		/// </summary>
		public static PriceDef NewReal()
		{
			return new PriceDef {type = PriceType.IAP};
		}
	}
}
