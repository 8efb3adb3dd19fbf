/*
 * Animates a vertical reel of item views that scrolls a set number of item heights, overshoots or
 * undershoots by a random offset, settles back, pauses, and then hands control back to the model.
 * Activate builds a fixed page of pooled views and subscribes OnRoll to model.roll. OnRoll fills
 * RollData and starts a state machine, which Update advances from Rolling to Back to Delay and
 * then to None. Each phase moves the container down by the frame's change in curve position.
 * Rotate recycles views that scroll past one item height and inserts the model's last won item
 * once the insertion counter reaches m_rollScrolledItemCount.
 */
using CodeWriter.Unity.Pools;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.utils;

namespace Assets.game.views.roulette {
    public sealed class RouletteRollerView : LegacyUIView<IRouletteRollerModel> {
        public RectTransform m_itemsContainer;
        public RouletteRollerItemView m_itemPrefab;
        public RectTransform m_rollerCenter;
        public AnimationCurve m_rollCurve;
        public AnimationCurve m_rollBackCurve;
        [Range(0, 1)]
        public float m_rollStopOffsetMin;
        [Range(0, 1)]
        public float m_rollStopOffsetMax;
        public GameObject m_lights;

        [SerializeField]
        SpinEvent m_onSpin;

        /// <summary>
        /// Size of the pooled page; Activate also seeds m_itemsCount with half of it, which is 3
        /// for the default of 6.
        /// </summary>
        int m_itemsPerPage = 6;
        RouletteRollerItemView[] m_itemViews;
        float m_itemHeight;
        Vector2 m_containerCenterPosition;
        /// <summary>
        /// Counts the items Rotate has inserted; when it reaches m_rollScrolledItemCount, the
        /// inserted item is the model's last won item instead of a random one.
        /// </summary>
        int m_itemsCount;

        [Header("Roll")]
        public int m_rollScrolledItemCount = 30;
        public float m_rollDuration = 5;
        public float m_rollBackDuration = 0.2f;
        public float m_rollAfterStopDelay = 0.5f;
        public UnityEvent m_onItemAdded = new UnityEvent();
        [SerializeField]
        UnityEvent m_onReward = new UnityEvent();

        RollData m_data;
        RollState m_rollState = RollState.None;

        protected override void Activate() {
            m_data = new RollData();
            m_itemsCount = m_itemsPerPage / 2;
            m_itemHeight = m_itemPrefab.height;
            // Offsets the container so its middle lines up with m_rollerCenter. For example, a
            // center y of 300 and a container height of 400 give y = -(300 - 200) = -100.
            m_containerCenterPosition = Vector2.up * -(m_rollerCenter.anchoredPosition.y - m_itemsContainer.sizeDelta.y * 0.5f);
            m_itemsContainer.anchoredPosition = m_containerCenterPosition;
            CreateItems();
            model.roll += OnRoll;
        }

        protected override void Deactivate() {
            m_rollState = RollState.None;
            model.roll -= OnRoll;
            DestroyItems();
        }

        void CreateItems() {
            // The array is allocated once and refilled on later activations, because DestroyItems
            // clears its slots but keeps it.
            if (m_itemViews == null)
                m_itemViews = new RouletteRollerItemView[m_itemsPerPage];

            for (int i = 0; i < m_itemsPerPage; i++) {
                m_itemViews[i] = GameObjectPool.Instantiate(m_itemPrefab.gameObject, m_itemsContainer, false).GetComponent<RouletteRollerItemView>();
                // Views are stacked upward by index, one item height apart, so the highest index
                // sits at the top.
                m_itemViews[i].position = i * m_itemHeight;
                m_itemViews[i].SetModel(model.GetRandomItem());
            }

            // Hides the template so it is not shown beside the pooled copies.
            m_itemPrefab.gameObject.SetActive(false);
        }

        void DestroyItems() {
            for (int i = 0; i < m_itemViews.Length; i++) {
                var item = m_itemViews[i];
                item.ResetModel();
                GameObjectPool.Recycle(item.gameObject, true);
            }

            Array.Clear(m_itemViews, 0, m_itemViews.Length);
        }

        void OnRoll() {
            var half = m_itemHeight * 0.5f;
            // Landing offset within one item: -h/2 plus a random fraction of h. With h = 100, min
            // 0.2 and max 0.8, it falls between -30 and 30.
            var stopOffset = -half + m_itemHeight * UnityEngine.Random.Range(m_rollStopOffsetMin, m_rollStopOffsetMax);
            var distance = m_rollScrolledItemCount * m_itemHeight;
            // Wraps the counter into [0, m_rollScrolledItemCount) so this roll reaches the limit
            // again and inserts the won item. After activation the counter starts at 3, so the
            // 27th insertion is the won item.
            m_itemsCount = m_itemsCount % m_rollScrolledItemCount;
            // A fresh RollData also resets lastPosition to 0, which matches the lerp's start value
            // on the first frame.
            m_data = new RollData {
                stopOffset = stopOffset,
                distanceWithOffset = distance + stopOffset,
                distanceWithoutOffset = distance,
                startTime = Time.unscaledTime
            };
            m_rollState = RollState.Rolling;
            model.OnRollBegin();
            // m_onSpin receives true here and false when the delay ends.
            m_onSpin.Invoke(true);
        }

        void Update() {
            if (m_rollState == RollState.None)
                return;

            switch (m_rollState) {
                case RollState.Rolling:
                    UpdateRolling();
                    break;
                case RollState.Back:
                    UpdateBackRolling();
                    break;
                case RollState.Delay:
                    UpdateDelay();
                    break;
            }
        }

        void UpdateRolling() {
            // Progress uses unscaled time, so the roll keeps moving while timeScale is zero.
            var curveProgress = Mathf.Clamp01((Time.unscaledTime - m_data.startTime) / m_rollDuration);
            var curve = m_rollCurve.Evaluate(curveProgress);
            // Mathf.Lerp clamps the curve value to [0, 1], so any overshoot above 1 stops at
            // distanceWithOffset.
            var position = Mathf.Lerp(0, m_data.distanceWithOffset, curve);
            // Only the change since the last frame is applied, so the container keeps the upward
            // shifts Rotate has made.
            var translation = position - m_data.lastPosition;
            m_data.lastPosition = position;
            m_itemsContainer.anchoredPosition += Vector2.down * translation;
            Rotate();

            // The switch depends on the curve value, not on elapsed time: the roll leaves this
            // phase only once the curve evaluates to 1 or more.
            if (curve >= 1) {
                m_rollState = RollState.Back;
                m_data.startTime = Time.unscaledTime;
            }
        }

        void UpdateBackRolling() {
            var curveProgress = Mathf.Clamp01((Time.unscaledTime - m_data.startTime) / m_rollBackDuration);
            var curve = m_rollBackCurve.Evaluate(curveProgress);
            // Moves from the offset end back to an exact multiple of item height, undoing
            // stopOffset. lastPosition carries over from Rolling, so the first delta continues
            // smoothly.
            var position = Mathf.Lerp(m_data.distanceWithOffset, m_data.distanceWithoutOffset, curve);
            var translation = position - m_data.lastPosition;
            m_data.lastPosition = position;
            m_itemsContainer.anchoredPosition += Vector2.down * translation;
            Rotate();

            if (curve >= 1) {
                m_rollState = RollState.Delay;
                m_data.startTime = Time.unscaledTime;
                // The reward event fires once, when settling finishes and before the pause.
                m_onReward.Invoke();
            }
        }

        void UpdateDelay() {
            var time = Time.unscaledTime - m_data.startTime;
            // The lights stay on during the pause and are switched off, together with the end
            // callbacks, once m_rollAfterStopDelay has passed.
            if (time > m_rollAfterStopDelay) {
                m_lights.SetActive(false);
                m_rollState = RollState.None;
                model.OnRollEnd();
                m_onSpin.Invoke(false);
            } else if (!m_lights.gameObject.activeSelf) {
                m_lights.SetActive(true);
            }
        }

        void Rotate() {
            var itemAdded = false;
            // Each pass moves the container up one item height and moves the views one slot along,
            // so the visible content does not jump. For example, y = -130 with h = 100 takes one
            // pass to reach -30.
            while (m_itemsContainer.anchoredPosition.y <= -m_itemHeight) {
                m_itemsContainer.anchoredPosition += Vector2.up * m_itemHeight;
                ArrayUtils.ShiftLeft(m_itemViews);
                var model = ++m_itemsCount == m_rollScrolledItemCount ? this.model.GetLastWinnedItem() : this.model.GetRandomItem();
                var view = m_itemViews.Last();
                // The outgoing model is handed back to the model for reuse before the view drops
                // it and takes the new one.
                this.model.ReuseModel(view.model);
                view.ResetModel();
                view.SetModel(model);
                // Keeps the sibling order in step with the array order.
                view.rectTransform.SetAsLastSibling();
                itemAdded = true;
                m_onItemAdded.Invoke();
            }

            // Views are repositioned by index only after all passes, so each sits i item heights
            // up again and the newest sits highest.
            if (itemAdded) {
                for (int i = 0; i < m_itemViews.Length; i++) {
                    m_itemViews[i].position = i * m_itemHeight;
                }
            }
        }

        enum RollState {
            None,
            Rolling,
            Back,
            Delay
        }

        /// <summary>
        /// Per-roll values. startTime is reset at each phase change, while lastPosition persists
        /// across Rolling and Back.
        /// </summary>
        private struct RollData {
            public float startTime;
            public float distanceWithOffset;
            public float distanceWithoutOffset;
            public float stopOffset;
            public float lastPosition;
        }

        [Serializable]
        class SpinEvent : UnityEvent<bool> { }
    }
}
