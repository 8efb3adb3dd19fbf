/*
 * Read-only lookups over the knife set definitions passed in at construction.
 */
using System;
using Assets.game.model.knifeSet;
using Assets.game.model.shared.award;

namespace Assets.game.logic.knifeSetsRepo
{
    public class KnifeSetsRepo
    {
        private readonly KnifeSetsDef m_def;

        public KnifeSetsRepo(KnifeSetsDef def)
        {
            m_def = def;
        }

        public int setsCount
        {
            get { return m_def.sets.Length; }
        }

        public KnifeSetDef[] GetKnifeSets()
        {
            // Returns the definition's own array, so changes made to it are seen by this
            // repository.
            return m_def.sets;
        }

        public KnifeSetDef GetKnifeSet(string knifeSet)
        {
            // Returns the first set whose key matches, or the type's default when none does,
            // without throwing.
            return Array.Find(m_def.sets, s => s.key == knifeSet);
        }

        public bool IsAward(AwardDef awardDef)
        {
            // Matching relies on AwardDef's Equals.
            return Array.Exists(m_def.sets, s => s.award.Equals(awardDef));
        }
    }
}
