/*
 * Opens the rating screen and reports the outcome. A null star count is logged as a cancel, and
 * any value is sent to analytics. Only a 5-star rating marks the prompt as answered with OnRateUs
 * and opens the store URL from AppSettings.
 */
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Unity;
using Assets.game.logic.analytics;
using Assets.game.logic.rateUs;
using UnityEngine;

using ILog = CodeWriter.Logging.ILog;
namespace Assets.game.scenes.commands
{
    internal class ShowRateUsCommand
    {
        /// <summary>
        /// The logger is created for the RateUs type, so these messages are logged under that type
        /// rather than this command.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(RateUs));

        private readonly AppSettings m_appSettings = Locator.Resolve<AppSettings>();
        private readonly RateUs m_rateUs = Locator.Resolve<RateUs>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

        public ShowRateUsCommand()
        {
        }

        public Future Execute()
        {
            return Future.Run(() =>
            {
                return m_router
                    .OpenRateUs()
                    .Then(stars =>
                    {
                        if (stars != null)
                        {
                            m_analytics.RateUsSetRate(stars.Value);
                            m_log.DebugFormat("Rated with {0} stars", stars.Value);

                            // For example, 4 stars is recorded in analytics and the log but
                            // neither calls OnRateUs nor opens the store.
                            if (stars.Value == 5)
                            {
                                m_rateUs.OnRateUs();
                                Application.OpenURL(m_appSettings.storeUrl);
                            }
                        }
                        else
                        {
                            m_analytics.RateUsCancelled();
                            m_log.Debug("RateUs cancelled");
                        }
                    });
            });
        }
    }
}
