/*
 * Drives the currency bar by building one CurrencyModel for gold and one for tickets from the
 * account's reactive amounts. It exposes them together with a back-button flag and a badInternet
 * atom that always yields false. Callers toggle visibility per currency, freeze both displayed
 * amounts with FreezeAmounts and release them with UpdateAmounts. Back clicks go to the public
 * onBackClick delegate when one is set.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.logic.account;
using Assets.game.views.currencies;

namespace Assets.game.scenes
{
    class CurrenciesModel : ICurrenciesModel
    {
        /// <summary>
        /// Resolved when the model is constructed, before the constructor body reads the account's
        /// gold and tickets atoms.
        /// </summary>
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        
        private Atom<bool> m_backVisible;

        public System.Action onBackClick;

        public CurrenciesModel(System.Action<string> onAddCurrency)
        {
            m_backVisible = Atom.Value(false);
            badInternet = Atom.Func(() => false);
            
            m_goldModel = new CurrencyModel("gold", m_account.gold);
            m_ticketModel = new CurrencyModel("ticket", m_account.tickets);
            // Only the ticket model gets the add callback; gold keeps a null onAddClick, so its
            // OnAddClick does nothing.
            m_ticketModel.onAddClick = onAddCurrency;
        }
        
        public IAtom<bool> backVisible
        {
            get { return m_backVisible; }
        }

        public IAtom<bool> badInternet
        {
            get;
            private set;
        }

        private CurrencyModel m_goldModel;
        private CurrencyModel m_ticketModel;
        public ICurrencyModel goldModel
        {
            get { return m_goldModel; }
        }

        public ICurrencyModel ticketModel
        {
            get { return m_ticketModel; }
        }

        public void FreezeAmounts()
        {
            m_goldModel.FreezeAmount();
            m_ticketModel.FreezeAmount();
        }

        public void UpdateAmounts()
        {
            m_goldModel.UpdateAmount();
            m_ticketModel.UpdateAmount();
        }

        public void SetBackVisible(bool visible)
        {
            m_backVisible.value = visible;
        }

        public void SetTicketVisible(bool ticket)
        {
            m_ticketModel.SetVisible(ticket);
        }

        public void SetGoldVisible(bool gold)
        {
            m_goldModel.SetVisible(gold);
        }

        public void OnBackClick()
        {
            if (onBackClick != null)
            {
                onBackClick();
            }
        }
    }
}
