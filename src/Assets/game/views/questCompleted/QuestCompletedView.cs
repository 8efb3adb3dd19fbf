/*
 * Shows the completed quest's title from the model.
 */
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.game.views.questCompleted
{
    public class QuestCompletedView : LegacyUIAnimatedView<QuestCompletedViewModel>
    {
        [NotNull]
        public TMP_Text m_questTitle;

        [NotNull]
        public Transform m_goldRoot;

        /// <summary>
        /// World position of the gold root, exposed for use from outside the view.
        /// </summary>
        public Vector3 goldRootPosition
        {
            get { return m_goldRoot.position; }
        }

        protected override void Render()
        {
            m_questTitle.text = model.questTitle.value;
        }
    }
}
