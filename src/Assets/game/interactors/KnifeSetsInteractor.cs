/*
 * Provides reactive per-set flags: whether all of a set's knives are owned, and whether its reward
 * was grabbed. It also counts sets that are collected but not yet grabbed. Flag atoms are created
 * on first request and cached by set key, so repeat calls return the same atom. The count atom
 * walks every set through IsCollected, which fills that cache as a side effect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.logic.account;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.model.knifeSet;

namespace Assets.game.interactors
{
    /// <summary>
    /// Stores the type passed at construction; KnifeSetsInteractor marks itself with its own type.
    /// </summary>
    public class InteractorAttribute : Attribute
    {
        public InteractorAttribute(Type type)
        {
            this.type = type;
        }

        public Type type { get; private set; }
    }

    [Interactor(typeof(KnifeSetsInteractor))]
    public class KnifeSetsInteractor : IInteractor
    {
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly KnifeSetsRepo m_knifeSetsRepo = Locator.Resolve<KnifeSetsRepo>();

        private readonly Dictionary<string, IAtom<bool>> m_collectedAtoms = new Dictionary<string, IAtom<bool>>();
        private readonly Dictionary<string, IAtom<bool>> m_grabbedAtoms = new Dictionary<string, IAtom<bool>>();

        public KnifeSetsInteractor()
        {
            newKnifeSets = Atom.New<int>(next =>
            {
                var knifeSetDefs = m_knifeSetsRepo.GetKnifeSets();
                var collectedKnifeSets = knifeSetDefs.Count(o => IsCollected(o).value);
                var grabbedKnifeSets = m_account.grabbedKnifeSets.value.Length;
                // Clamped at zero. For example, 3 collected and 5 grabbed gives 0 rather than -2,
                // while 5 collected and 3 grabbed gives 2.
                return Math.Max(0, collectedKnifeSets - grabbedKnifeSets);
            });
        }

        public IAtom<int> newKnifeSets { get; private set; }

        public IAtom<bool> IsCollected(string knifeSet)
        {
            var knifeSetDef = m_knifeSetsRepo.GetKnifeSet(knifeSet);
            return IsCollected(knifeSetDef);
        }

        public IAtom<bool> IsCollected(KnifeSetDef knifeSetDef)
        {
            IAtom<bool> atom;
            // Cached by key, so a later KnifeSetDef with the same key reuses the first atom and
            // the knives list it captured.
            if (!m_collectedAtoms.TryGetValue(knifeSetDef.key, out atom))
            {
                m_collectedAtoms.Add(knifeSetDef.key, atom = Atom.New<bool>(next => knifeSetDef.knives.All(k => m_account.HasKnife(k))));
            }

            return atom;
        }

        public IAtom<bool> IsGrabbed(KnifeSetDef knifeSetDef)
        {
            return IsGrabbed(knifeSetDef.key);
        }

        public IAtom<bool> IsGrabbed(string knifeSet)
        {
            IAtom<bool> atom;
            if (!m_grabbedAtoms.TryGetValue(knifeSet, out atom))
            {
                m_grabbedAtoms.Add(knifeSet, atom = Atom.New<bool>(next => m_account.grabbedKnifeSets.value.Contains(knifeSet)));
            }

            return atom;
        }
    }
}
