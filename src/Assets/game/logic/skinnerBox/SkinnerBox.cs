/*
 * Runs a step-based award track. Progress counts up to the definition's step total; once it is
 * reached, the current award can be taken and the next enabled item not yet taken becomes the
 * target. The grabbed keys, the current step and the next award key are saved through
 * storage-backed atoms. The derived atoms recompute only on explicit pull.
 */
using System;
using System.Linq;
using Assets.game.model.shared.award;
using Assets.game.model.skinnerBox;
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.skinnerBox {
    public class SkinnerBox {
        private readonly SkinnerBoxDef m_def;

        private Atom<string[]> m_grabbedItems;
        private Atom<int> m_currentStep;
        private Atom<string> m_nextAwardKey;

        private readonly IStorage m_storage = Locator.Resolve<IStorage>();

        public SkinnerBox(SkinnerBoxDef def) {
            m_def = def;

            // Storage keys are def.key plus a suffix, so each box keeps its own saved state.
            m_grabbedItems = AtomStorage.StringArrayValue(m_storage, def.key + "gi", new string[0]);
            m_currentStep = AtomStorage.IntValue(m_storage, def.key + "cs");
            m_nextAwardKey = AtomStorage.StringValue(m_storage, def.key + "na");

            totalSteps = Atom.Func(() => m_def.steps, AtomRefreshStrategy.ExplicitPull);
            hasNextAward = Atom.Func(() => !string.IsNullOrEmpty(m_nextAwardKey.value), AtomRefreshStrategy.ExplicitPull);
            canGrabAward = Atom.Func(() => hasNextAward.value && m_currentStep.value == totalSteps.value, AtomRefreshStrategy.ExplicitPull);

            //Обрабатывим кейс, когда все добавленные в код награды выбиты
            if (!hasNextAward.value)
                NextAward();
        }

        public IAtom<int> currentStep {
            get { return m_currentStep; }
        }

        public IAtom<bool> canGrabAward { get; private set; }
        public IAtom<int> totalSteps { get; private set; }
        public IAtom<bool> hasNextAward { get; private set; }
        public IAtom<string> nextAwardKey { get { return m_nextAwardKey; }}

        public bool IsAward(AwardDef awardDef) {
            foreach (SkinnerBoxItemDef item in m_def.items) {
                if (item.award.Equals(awardDef))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing once no award is left.
        /// </summary>
        public void Increment() {
            if (!hasNextAward.value)
                return;

            // Clamped to totalSteps: with 5 steps, incrementing at 5 stays at 5.
            m_currentStep.value = Math.Min(m_currentStep.value + 1, totalSteps.value);
        }

        /// <summary>
        /// Marks the current award as grabbed, resets the step to 0, then picks the next target. It
        /// returns the grabbed award, or null if there was none. It never checks canGrabAward.
        /// </summary>
        public AwardDef NextAward() {
            string currentAwardKey = null;
            if (hasNextAward.value) {
                currentAwardKey = m_nextAwardKey.value;
                m_grabbedItems.value = ArrayUtils.AddLast(m_grabbedItems.value, currentAwardKey);
                m_currentStep.value = 0;
            }

            m_nextAwardKey.value = FindNextAwardKey();

            return currentAwardKey == null ? null : Array.Find(m_def.items, o => o.key == currentAwardKey).award;
        }

        private string FindNextAwardKey() {
            string[] grabbed = m_grabbedItems.value;
            // The first item in definition order that is enabled and not yet grabbed. When none
            // remains the result is null, which makes hasNextAward false.
            SkinnerBoxItemDef item = m_def.items.FirstOrDefault(o => o.enabled && !grabbed.Contains(o.key));

            return item == null ? null : item.key;
        }
    }
}
