/*
 * Shows a fight's outcome with one result panel for the player and one for the enemy, each filled
 * and shown through FightUserResultView.Show. Closing hides this view and shows the PvP view.
 */
using Assets.game;
using Assets.game.views;
using Assets.game.views.pvp;
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FightResultView : LegacyUIAnimatedView<object>
{
    [ SerializeField][NotNull] private FightUserResultView _palyerResultView;
    [ SerializeField][NotNull] private FightUserResultView _enemyResultView;
    [ SerializeField][NotNull] private Button _closeButton;
    [ SerializeField][NotNull] private PvpView _pvpView;

    protected override void Start()
    {
        _closeButton.onClick.AddListener(() =>
        {
            // Neither returned future is awaited, so the PvP view starts showing while this hide
            // is still running.
            Hide();
            _pvpView.Show();
        });
    }

    public void InitUser(bool win, int ratingEarned, int goldEarned)
    {
        ShowUserResult(_palyerResultView, win, ratingEarned, goldEarned);
    }

    public void InitEnemy(bool win, int ratingEarned, int goldEarned)
    {
        ShowUserResult(_enemyResultView, win, ratingEarned, goldEarned);
    }

    void ShowUserResult(FightUserResultView view, bool win, int ratingEarned, int goldEarned)
    {
        view.Show(win, ratingEarned, goldEarned);
    }
}
