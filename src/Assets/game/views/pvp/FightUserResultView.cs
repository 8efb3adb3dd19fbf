/*
 * Fills one side's fight result, activating exactly one of the win and lose panels, then plays the
 * inherited show animation.
 */
using Assets.game.views;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;

public class FightUserResultView : LegacyUIAnimatedView<object>
{
    [SerializeField][NotNull] GameObject _winPanel;
    [SerializeField][NotNull] GameObject _losePanel;

    [SerializeField][NotNull] TextMeshProUGUI _raitingEarnedText;
    [SerializeField][NotNull] TextMeshProUGUI _goldEarnedText;


    public void Show(bool win, int ratingEarned, int goldEarned)
    {
        _winPanel.SetActive(win);
        _losePanel.SetActive(!win);
        _raitingEarnedText.text = ratingEarned.ToString();
        _goldEarnedText.text = goldEarned.ToString();
        
        // Calls the inherited parameterless Show, not this overload.
        Show();
    }
}
