/*
 * Compares awards. Equals matches type, amount and awardKey, TypeAmountEquals skips the key, and a
 * null argument makes either return false.
 */
namespace Assets.game.scenes.roulette {
	using System.Collections.Generic;
	using Assets.game.model.shared.award;
	
	internal class SpinRewardHumanComparer: IEqualityComparer<AwardDef> {
		public bool Equals(AwardDef x, AwardDef y)
		{
			if (x == null || y == null) {
				return false;
			}
			
			return x.type == y.type
				&& x.amount == y.amount
				&& x.awardKey == y.awardKey;
		}

		public bool TypeAmountEquals(AwardDef x, AwardDef y)
		{
			if (x == null || y == null) {
				return false;
			}

			return x.type == y.type
			       && x.amount == y.amount;
		}
		
		/// <summary>
		/// Hashes only type and amount, so awards that Equals matches share a hash.
		/// </summary>
		public int GetHashCode(AwardDef obj) { return obj.type.GetHashCode() ^ (obj.amount.GetHashCode() << 2); }
	}
}
