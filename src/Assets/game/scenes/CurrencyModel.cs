/*
 * Wraps one reactive currency amount for display, with a name, a visibility flag and an amount
 * that can be frozen. While frozen, amount reports the snapshot FreezeAmount took instead of the
 * live source. UpdateAmount clears the freeze so amount follows the source again.
 */
using CodeWriter.Async;
using Assets.game.views.currencies;

namespace Assets.game.scenes
{
    class CurrencyModel : ICurrencyModel
    {
        private Atom<bool> m_visible;
        private Atom<bool> m_freezed;
        
        private IAtom<int> m_realAmount;
        private Atom<int> m_displayAmount;

        public System.Action<string> onAddClick;

        public CurrencyModel(string name, IAtom<int> amount)
        {
            m_visible = Atom.Value(false);
            m_freezed = Atom.Value(false);
            
            m_realAmount = amount;
            m_displayAmount = Atom.Value(amount.value);
            
            this.name = Atom.Value(name);
            // For example, with the source at 100, FreezeAmount snaps 100. If the source then
            // drops to 70, amount still reads 100 until UpdateAmount clears m_freezed.
            this.amount = Atom.Func(() => m_freezed.value ? m_displayAmount.value : m_realAmount.value);
        }
        
        public IAtom<bool> visible
        {
            get { return m_visible; }
        }
        
        public IAtom<int> amount { get; private set; }

        public IAtom<string> name { get; private set; }
        
        public void FreezeAmount()
        {
            m_freezed.value = true;
            m_displayAmount.value = m_realAmount.value;
        }

        public void UpdateAmount()
        {
            m_freezed.value = false;
        }
        
        public void SetVisible(bool visible)
        {
            m_visible.value = visible;
        }

        public void OnAddClick()
        {
            if (onAddClick != null)
            {
                onAddClick(name.value);
            }
        }
    }
}
