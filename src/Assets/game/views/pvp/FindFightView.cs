/*
 * Drives the fight search screen through two states: StartTimer shows the search label and a
 * running timer, and ShowReadyButton swaps them for the ready button. Pressing ready shows the
 * waiting label and raises PressReady.
 */
using Assets.game.views;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.pvp
{
  public class FindFightView : LegacyUIAnimatedView<object>
  {
    [NotNull] [SerializeField] TextMeshProUGUI _timerText;
    [NotNull] [SerializeField] Button _readyButton;
    [NotNull] [SerializeField] GameObject _waitForEnemyLabel;
    [NotNull] [SerializeField] GameObject _findProcessLabel;

    float _timeStart;    

    public event Action PressReady;

    protected override void Start()
    {
      base.Start();
      _readyButton.onClick.AddListener(OnPressReady);
    }

    void Update()
    {
      // Real time since startup ignores timeScale; Update keeps rewriting the text even while it
      // is hidden.
      var realTime = Time.realtimeSinceStartup - _timeStart;

      var time = TimeSpan.FromSeconds(realTime);
      // TimeSpan.Minutes drops whole hours: 75 s shows 1:15, and 3675 s also shows 1:15.
      _timerText.text = time.Minutes + ":" + time.Seconds.ToString("00");
    }

    private void OnPressReady()
    {
      _waitForEnemyLabel.SetActive(true);
      PressReady?.Invoke();
    }

    public void StartTimer()
    {
      _findProcessLabel.SetActive(true);
      _readyButton.gameObject.SetActive(false);
      _waitForEnemyLabel.SetActive(false);
      _timerText.text = string.Empty;
      _timerText.gameObject.SetActive(true);
      _timeStart = Time.realtimeSinceStartup;
    }

    public void ShowReadyButton()
    {
      _findProcessLabel.SetActive(false);
      _timerText.gameObject.SetActive(false);
      _readyButton.gameObject.SetActive(true);
    }
  }
}
