/*
 * Keeps a completed-quest counter and a rated flag in local storage and turns them into a
 * yes-or-no for showing the rating prompt.
 */
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.rateUs
{
    // Asks for a rating after every third completed quest until the player rates 5 stars
    public class RateUs
    {
        private const int QUESTS_INTERVAL = 3;

        private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);

        private int completedQuests
        {
            get { return m_localStorage.GetInt("rateUs.quests", 0); }
            set { m_localStorage.SetInt("rateUs.quests", value); }
        }

        private bool rated
        {
            get { return m_localStorage.GetInt("rateUs.rated", 0) == 1; }
            set { m_localStorage.SetInt("rateUs.rated", value ? 1 : 0); }
        }

        public bool shouldShowRateUs
        {
            // True at 3, 6 and 9 completed quests and false at 0; it stays true until the next
            // completed quest or a rating.
            get { return !rated && completedQuests > 0 && completedQuests % QUESTS_INTERVAL == 0; }
        }

        public void OnQuestCompleted()
        {
            completedQuests += 1;
        }

        public void OnRateUs()
        {
            rated = true;
        }
    }
}
