/*
 * Reads promo settings: an initial friend count, a per-step friend count and two awards, one for
 * login and one for a friend invite.
 */
using Assets.game.model.shared.award;
using OEPFramework;

namespace Assets.game.model.vkpromo
{
	public class VkPromoDef
	{
		public int friendsRequiredInitial;
		public int friendsRequiredStep;
		public AwardDef loginAward;
		public AwardDef friendInviteAward;

		public VkPromoDef(RawNode config)
		{
			friendsRequiredInitial = config.GetInt("friends_required_initial", 0);
			friendsRequiredStep = config.GetInt("friends_required_step", 0);
			loginAward = new AwardDef(config.GetNode("login_award", '/'));
			// Both award nodes need a valid type, since AwardDef's constructor throws on an
			// unknown one.
			friendInviteAward = new AwardDef(config.GetNode("friend_invite_award", '/'));
		}
	}
}
