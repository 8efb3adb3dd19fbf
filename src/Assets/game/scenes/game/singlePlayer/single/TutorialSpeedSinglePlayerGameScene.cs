/*
 * Runs the speed-selection tutorial across several games. Each game begins with a mask
 * highlighting one speed button, taken in turn from the modes returned by GetTutorialModes. Until
 * the last mode, each game's results restart the game with the next highlight instead of showing
 * results. After the last mode the tutorial is marked complete and normal results follow. Knives
 * with fewer than two modes skip it.
 */
using System;
using Assets.game.logic.analytics;
using Assets.game.logic.tutorial;
using Assets.game.views.tutorialMask;
using CodeWriter.Async;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.game.singlePlayer.single
{
    partial class TutorialSpeedSinglePlayerGameScene: SinglePlayerGameScene
    {
        private readonly Tutorial              m_tutorial = Locator.Resolve<Tutorial>();
        private TutorialMaskCollectionView     m_tutorialMaskCollectionView;
        private Assets.game.model.knife.KnifeMode[] m_tutorialModes;
        /// <summary>
        /// Number of modes shown so far, 1-based after the first; 0 means no tutorial is in
        /// progress, so ShowGameResults goes straight to the base.
        /// </summary>
        private int                            m_currentModeNum;
        /// <summary>
        /// True while a mask is on screen; the mask model's onCompleted callback clears it.
        /// </summary>
        private bool                           m_tutorialShown;

        private const float GAME_RESTART_TIME = 1f;
        
        public TutorialSpeedSinglePlayerGameScene()
        {
            if(this.localInteractor.knifeDef.modes.Length < 2) return;
            
            m_tutorialModes = GetTutorialModes();
            m_tutorialMaskCollectionView = UIViews.Resolve<TutorialMaskCollectionView, ITutorialMaskCollectionViewModel>(Defines.UI.Tutorial, TutorialMaskCollectionViewModel.Instance);
            m_analytics.TutorialUpdate(Defines.Tutorial.GameSpeed, TutorialStepState.Started);
            ShowNextSpeedTutorial();
        }
        
        protected override void OnDrop() {
            base.OnDrop();
            m_tutorialMaskCollectionView.Drop();
        }
        
        protected override Future ShowGameResults(bool showInterstitial = true)
        {
            // Example with three modes: the constructor shows mode 1, and the results of games one
            // and two show modes 2 and 3 after GAME_RESTART_TIME. The results of game three reach
            // the else branch, complete the tutorial and reset the counter to 0.
            if(m_currentModeNum != 0) {
                if(m_currentModeNum < m_tutorialModes.Length) {
                    m_gameView.Hide();
                    Timer.Delayed(
                        GAME_RESTART_TIME,
                        () => {
                            ShowNextSpeedTutorial();
                            m_gameView.Show();
                            this.localInteractor.game.Restart();
                        }
                    );
                    
                    return Future.Value();
                } else {
                    m_tutorial.Get(Defines.Tutorial.GameSpeed).Complete();
                    m_currentModeNum = 0;
                    m_analytics.TutorialUpdate(Defines.Tutorial.GameSpeed, TutorialStepState.Completed);
                }
            }
            
            return base.ShowGameResults(showInterstitial);
        }

        private void ShowNextSpeedTutorial()
        {
            // Guards against running out of modes and against a previous mask that has not
            // finished.
            if(m_currentModeNum == m_tutorialModes.Length) {
                throw new InvalidOperationException("All tutorials completed");
            }
            
            if(m_tutorialShown) {
                throw new InvalidOperationException("Already shown");
            }
            
            m_gameView.speedsPanel.SetSpeedsOpened(true);

            m_currentModeNum++;
            // The mode's integer value selects both the view name and the button at index value
            // minus one, so mode values are expected to start at 1. For example, value 2 gives
            // gameChooseSpeed2 and m_speedViews[1].
            int currentNum = (int)m_tutorialModes[m_currentModeNum - 1];
            
            var model = new TutorialMaskViewModel() 
            { 
                onCompleted = () => m_tutorialShown = false
            };
                        
            var viewPath = "gameChooseSpeed" + (currentNum);
            var view = m_tutorialMaskCollectionView.GetView(viewPath);
            view.SetModel(model);
            view.SetTargetBtn(m_gameView.speedsPanel.m_speedViews[currentNum - 1].m_button);
            view.ShowAndHideAfterComplete();
            
            m_tutorialShown = true;
        }
    }
}
