/*
 * Internal read-only lookups over the level definitions passed in at construction; GetLevels hands
 * out the definition's own array.
 */
using System;
using Assets.game.model.level;

namespace Assets.game.logic.levelsRepo
{
    internal class LevelsRepo
    {
        private readonly LevelsRepoDef m_def;

        public LevelsRepo(LevelsRepoDef def)
        {
            m_def = def;
        }

        public int levelsCount
        {
            get { return m_def.levels.Length; }
        }

        public LevelDef[] GetLevels()
        {
            return m_def.levels;
        }

        /// <summary>
        /// Linear search for the first level with the key; a miss throws
        /// ArgumentOutOfRangeException with parameter name "level" and the key as its message.
        /// </summary>
        public LevelDef GetLevel(string key)
        {
            for (var index = 0; index < m_def.levels.Length; index++)
            {
                if (m_def.levels[index].key == key)
                    return m_def.levels[index];
            }
            throw new ArgumentOutOfRangeException("level", key);
        }
    }
}
