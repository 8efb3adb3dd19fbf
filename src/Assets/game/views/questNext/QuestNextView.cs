/*
 * Shows the next quest's description and number, copying both atom values into their texts on each
 * render.
 */
using CodeWriter.Localization;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.game.views.questNext
{
    public class QuestNextView : LegacyUIAnimatedView<QuestNextViewModel>
    {
        [NotNull]
        public TMP_Text m_questDesc;

        [NotNull]
        public TMP_Text m_questNumber;
        
        protected override void Render()
        {
            m_questDesc.text = model.questDesc.value;
            m_questNumber.text = model.questNumber.value;
        }
    }
}
