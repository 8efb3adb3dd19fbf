/*
 * Account state held as atoms: best score, gold, tickets, the active and owned knives and levels,
 * grabbed knife sets, spin fees and whether any purchases were made. Grabbed sets and spin fees
 * are exposed as IAtom rather than Atom, and methods add a set or advance the gold or ticket fee
 * index. Best scores per knife mode come from their own lookup.
 */
using CodeWriter.Async;
using Assets.game.model.knife;

namespace Assets.game.logic.account
{
    public interface IAccount
    {
        Atom<int> bestScore { get; }
        Atom<int> gold { get; }
        Atom<int> tickets { get; }
        Atom<string> activeLevel { get; }
        Atom<string> activeKnife { get; }
        Atom<string[]> knives { get; }
        Atom<string[]> levels { get; }
        IAtom<string[]> grabbedKnifeSets { get; }
        IAtom<int> spinGoldFee { get; }
        IAtom<int> spinTicketsFee { get; }
        Atom<bool> hasPurchases { get; }

        Atom<int> BestScoreByKnifeMode(KnifeMode knifeMode);
        void IncrementGoldFeeIndex();
        void IncrementTicketFeeIndex();
        void AddGrabbedKnifeSet(string knifeSet);
    }
}
