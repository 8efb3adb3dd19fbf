/*
 * Designer asset that supplies the starting account values LocalAccount binds as storage defaults,
 * and the roulette spin fee tables it reads at run time.
 */
using UnityEngine;

namespace Assets.game.logic.account.local
{
	[CreateAssetMenu(fileName = "Account", menuName = "Game/Account Settings")]
	public sealed class LocalAccountSettings : ScriptableObject
	{
		[Header("Currency")]
		public int m_initialGold;
		public int m_iitialTickets;
		
		[Header("Spin Fee")]
		public int m_initialSpinGoldFeeIndex;
		public int m_initialSpinTicketFeeIndex;

		[Header("Levels")]
		public string m_initialActiveLevel;
		public string[] m_initialLevels;
		public string[] m_initialRevealedLevels;

		[Header("Knives")]
		public string m_initialActiveKnife;
		public string[] m_initialKnives;
		public string[] m_initialRevealedKnives;

		[Header("Knife Sets")]
		public string[] m_initialKnifeSets;
		public string[] m_initialRevealedKnifeSets;

		[Header("Roulette Spin")]
		public int[] m_rouletteSpinGoldFee;
		public int[] m_rouletteSpinTicketFee;
	}
}
