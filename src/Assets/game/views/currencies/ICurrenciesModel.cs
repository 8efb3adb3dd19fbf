/*
 * Back and connection flags, plus gold and ticket models, each with a visibility flag, an amount
 * and an add callback.
 */
using CodeWriter.Async;

namespace Assets.game.views.currencies
{
	public interface ICurrenciesModel
	{
		IAtom<bool> backVisible { get; }
		IAtom<bool> badInternet { get; }
		ICurrencyModel goldModel { get; }
		ICurrencyModel ticketModel { get; }
		void OnBackClick();
	}

	public interface ICurrencyModel
	{
		IAtom<bool> visible { get; }
		IAtom<int> amount { get; }
		void OnAddClick();
	}
}
