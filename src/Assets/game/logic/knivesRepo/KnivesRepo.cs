/*
 * Read-only lookups over the knife definitions passed in at construction.
 */
using System;
using Assets.game.model.knife;

namespace Assets.game.logic.knivesRepo
{
    public class KnivesRepo
    {
        private readonly KnivesRepoDef m_def;

        public KnivesRepo(KnivesRepoDef def)
        {
            m_def = def;
        }

        public int knivesCount {
            get { return m_def.knives.Length; }
        }

        public KnifeDef[] GetKnives() {
            return m_def.knives;
        }

        /// <summary>
        /// Linear search for the first knife with the key; unlike KnifeSetsRepo.GetKnifeSet, a miss
        /// throws ArgumentOutOfRangeException with parameter name "knife" and the key as its
        /// message.
        /// </summary>
        public KnifeDef GetKnife(string knife)
        {
            for(var index = 0; index < m_def.knives.Length; index++)
            {
                if (m_def.knives[index].key == knife)
                    return m_def.knives[index];
            }
            throw new ArgumentOutOfRangeException("knife", knife);
        }
    }
}
