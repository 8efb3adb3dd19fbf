/*
 * Runs the roulette screen, and the scene is its own view model. The view binds to atoms for fees,
 * roll availability and chest progress after CreateView. A spin goes through Roll. Roll snapshots
 * the balances, starts the roller animation, runs the spin command and increments the roulette
 * progress counter. It then waits for the roller's onRollEnd to complete m_rollEndAwaiter before
 * it shows the award. A gold spin without enough gold can fall back to a rewarded ad that tops up
 * the missing gold. m_isRolling is the shared switch: while it is true, balances show pre-roll
 * amounts and both roll buttons are disabled.
 */
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.roulette {
	using System;
	using CodeWriter.Async;
	using CodeWriter.Audio;
	using CodeWriter.Localization;
	using Assets.game.model.shared.award;
	using Assets.game.commands;
	using Assets.game.logic;
	using Assets.game.logic.account;
	using Assets.game.logic.ads;
	using Assets.game.logic.analytics;
	using Assets.game.logic.skinnerBox;
	using Assets.game.logic.tutorial;
	using Assets.game.views.roulette;
	using Assets.game.views.tutorialMask;

	internal class RouletteScene: SingleViewScene<RouletteView, IRouletteModel>, IRouletteModel {
		private readonly IAccount m_account					= Locator.Resolve<IAccount>();
		private readonly Tutorial m_tutorial				= Locator.Resolve<Tutorial>();
		private readonly IAnalytics m_analytics				= Locator.Resolve<IAnalytics>();
		private readonly Ads m_ads							= Locator.Resolve<Ads>();
		private readonly SkinnerBox m_rouletteSkinnerBox	= Locator.Resolve<SkinnerBox>(Defines.ServiceNames.RouletteSkinnerBox);
		private readonly AudioPlayer m_theme				= Audio.GetPlayer(Defines.Audio.ROULETTE_THEME);

		/// <summary>
		/// The roller's end callback completes whatever m_rollEndAwaiter holds at that moment. Roll
		/// assigns a fresh Completer on every spin, and the reward chain awaits its future.
		/// </summary>
		private RouletteRollerModel	m_roller;
		/// <summary>
		/// True from the start of Roll until the roller animation ends. The balance atoms and both
		/// interactable atoms read it.
		/// </summary>
		private Atom<bool>			m_isRolling;
		/// <summary>
		/// Balances captured at roll start. While rolling, m_gold and m_ticket show these, so the
		/// shown balance does not drop when the fee is taken mid-animation.
		/// </summary>
		private int					m_beforeRollGold;
		private int					m_beforeRollTicket;

		private IAtom<int> m_gold;
		private IAtom<int> m_ticket;
				
		private Completer	m_rollEndAwaiter;
		/// <summary>
		/// m_canAdsRoll reads this timer, which makes that atom depend on it. Ad readiness is a
		/// plain bool, so this is what gets it re-checked over time.
		/// </summary>
		private TimerAtom	m_twoSecondTimer		= new TimerAtom(2);
		private	IAtom<bool>	m_canAdsRoll;
		private TutorialMaskView m_tutorialMaskView;
		/// <summary>
		/// Progress step shown to the player, which can lag behind
		/// m_rouletteSkinnerBox.currentStep. It is only synced after an award popup (0.5 s later in
		/// Roll) or after a chest opens, so the bar moves after the reward is seen.
		/// </summary>
		private Atom<int> m_skinnerBoxCurrentVisible;

		public RouletteScene()
		{
			m_roller = new RouletteRollerModel
			{
				onRollEnd = () => m_rollEndAwaiter.Complete(),
			};
			
			m_isRolling							= Atom.Value(false, AtomRefreshStrategy.OnDemand);
			
			// While rolling, this returns the pre-roll snapshot. canGoldRoll and the fee texts are
			// therefore also based on the snapshot.
			m_gold								= Atom.Func(()	=> m_isRolling.value
															? m_beforeRollGold
															: m_account.gold.value);
			
			m_ticket							= Atom.Func(()	=> m_isRolling.value
															? m_beforeRollTicket
															: m_account.tickets.value);
			
			// Example: fee 100 and shown gold 80 give false, so goldFee falls to the ads or locked
			// text.
			canGoldRoll							= Atom.Func(()	=> m_gold.value >= m_account.spinGoldFee.value);
			canTicketRoll						= Atom.Func(()	=> m_ticket.value >= m_account.spinTicketsFee.value);
			m_canAdsRoll						= Atom.Func(()	=>
			{
				// The value is discarded; the read only registers the timer as a dependency.
				m_twoSecondTimer.Get();
				return m_ads.IsRouletteRewardedReady;
			});
			
			// Captured once at construction. The atom returns a written value when one is given,
			// and otherwise this starting step.
			var skinnerBoxCurrentVisible = m_rouletteSkinnerBox.currentStep.value;
			m_skinnerBoxCurrentVisible = Atom.New<int>((next) => next.GetValueOrDefault(skinnerBoxCurrentVisible));

			canAdsRoll							= m_canAdsRoll;
			
			// There are three cases: affordable, affordable with an ad, or locked. Example: fee
			// 100, gold 80, ad ready gives "num" 80 and "ads_num" 20.
			goldFee								= Atom.Func(()	=>
			{
				if (canGoldRoll.value)
				{
					return Localization.Localize("ROULETTE_FEE_GOLD", "num", m_account.spinGoldFee.value);
				}
				else if (canAdsRoll.value)
				{
					var deficit = m_account.spinGoldFee.value - m_gold.value;
					return Localization.Localize("ROULETTE_FEE_GOLD_ADS", "num", m_gold.value, "ads_num", deficit);
				}
				else
				{
					return Localization.Localize("ROULETTE_FEE_GOLD_LOCKED", "num", m_account.spinGoldFee.value);
				}
			});
			
			ticketFee							= Atom.Func(()	=>
			{
				var key = canTicketRoll.value
						? "ROULETTE_FEE_TICKET"
						: "ROULETTE_FEE_TICKET_LOCKED";
				return Localization.Localize(key, "num", m_account.spinTicketsFee.value);
			});
			
			// Both buttons lock for the same reason, so neither kind of spin can start while one
			// is animating.
			goldRollInteractable				= Atom.Func(()	=> !m_isRolling.value);
			ticketRollInteractable				= Atom.Func(()	=> !m_isRolling.value);
			
			// Example: visible step 3 of total 10 gives progress 0.3.
			skinnerBox							= new RouletteSkinnerBoxViewModel
			{
				progress		= Atom.New<float>(next => m_skinnerBoxCurrentVisible.value / (float)m_rouletteSkinnerBox.totalSteps.value),
				progressTitle	= Atom.Func(() => Localization.Localize("ROULETTE_SKINNERBOX_PROGRESS_TEXT", "current", m_skinnerBoxCurrentVisible.value, "total", m_rouletteSkinnerBox.totalSteps.value)),
				hasNextAward	= m_rouletteSkinnerBox.hasNextAward,
				onInfoClick		= () =>
				                  {
					                  var title   = Localization.Localize("ROULETTE_SKINNERBOX_POPUP_TITLE");
					                  var message = Localization.Localize("ROULETTE_SKINNERBOX_POPUP_MESSAGE");
					                  var button  = Localization.Localize("ROULETTE_SKINNERBOX_POPUP_OK");
					                  router.Alert(title, message, okButtonLabel: button);
				                  },
				onOpenChest		= () =>
				                  {
					                  // Does nothing unless an award is pending. The key is read
					                  // before NextAward() is called, and that read value is what
					                  // goes to analytics.
					                  if (m_rouletteSkinnerBox.hasNextAward.value)
					                  {
						                  var awardKey = m_rouletteSkinnerBox.nextAwardKey.value;
						                  var award    = m_rouletteSkinnerBox.NextAward();

						                  // Order: grant the award, show the grab popup, report
						                  // analytics, then sync the visible step to the real
						                  // currentStep.
						                  Execute(() => Future
							                  .Value()
							                  .Then(() => context.ExecuteCommand(new GrantAwardCommand(award)))
							                  .Then(() =>
							                        {
								                        var text = Localization.Localize("YOUR_AWARD");
								                        return router.OpenGrab(text, award);
							                        })
							                  .Then(() => m_analytics.OpenRouletteChest(awardKey))
							                  .Then(() => m_skinnerBoxCurrentVisible.value = m_rouletteSkinnerBox.currentStep.value));
					                  }
				                  },
			};
			
			// Created only after every atom and callback above is assigned, because the view binds
			// to this model.
			CreateView(Defines.UI.Roulette, this);

			// The spin tutorial is shown only if the player can afford a gold spin now, has not
			// done this tutorial, and has finished the GameGetGift tutorial.
			if (canGoldRoll.value
				&& !m_tutorial.Get(Defines.Tutorial.SpinRoulette).completed
				&& m_tutorial.Get(Defines.Tutorial.GameGetGift).completed)
			{
				Execute(() =>
				        {
					        var tutorialMaskViewModel = new TutorialMaskViewModel
					                                    {
						                                    onCompleted = () =>
						                                                  {
							                                                  m_tutorial.Get(Defines.Tutorial.SpinRoulette).Complete();
							                                                  m_analytics.TutorialUpdate(Defines.Tutorial.SpinRoulette, TutorialStepState.Completed);
						                                                  },
					                                    };

					        // Targets view.m_playGoldButton, so this relies on the view built by
					        // CreateView above.
					        m_tutorialMaskView = UIViews.Resolve<TutorialMaskCollectionView, ITutorialMaskCollectionViewModel>(Defines.UI.Tutorial, TutorialMaskCollectionViewModel.Instance)
					                                    .GetView("rouletteSpin");
					        m_tutorialMaskView.SetModel(tutorialMaskViewModel);
					        m_tutorialMaskView.SetTargetBtn(view.m_playGoldButton);
					        m_analytics.TutorialUpdate(Defines.Tutorial.SpinRoulette, TutorialStepState.Started);

					        return m_tutorialMaskView.ShowAndHideAfterComplete();
				        });
			}
		}

		public IAtom<bool> canGoldRoll { get; private set; }
		public IAtom<bool> canTicketRoll { get; private set; }
		public IAtom<bool> canAdsRoll { get; private set; }

		public IAtom<bool> goldRollInteractable { get; private set; }
		public IAtom<bool> ticketRollInteractable { get; private set; }

		public IAtom<string> goldFee { get; private set; }
		public IAtom<string> ticketFee { get; private set; }
		
		public IRouletteRollerModel roller => m_roller;
		public IRouletteSkinnerBoxViewModel skinnerBox { get; private set; }

		protected override bool? backButtonVisible => true;
		protected override bool? ticketsVisible => true;
		protected override bool? goldVisible => true;

		protected override void OnDrop()
		{
			base.OnDrop();
			UpdateAmounts();
			
			m_tutorialMaskView.HideAndDrop();
			// Stops the theme that Roll starts, in case the scene is left before a spin finishes.
			m_theme.Stop();
		}

		protected override void OnBack()
		{
			// Back is ignored while the tutorial mask exists and is not completed, so the player
			// cannot leave mid-tutorial.
			if (m_tutorialMaskView != null && !m_tutorialMaskView.completed)
			{
				return;
			}
			
			base.OnBack();
		}

		public void OnGoldPlay()
		{
			// No spin starts once the progress counter equals its total.
			if (m_rouletteSkinnerBox.currentStep.value == m_rouletteSkinnerBox.totalSteps.value)
			{
				return;
			}
			
			if (canGoldRoll.value)
			{
				Roll(SpinType.Gold);
				return;
			}
			
			// Asks m_canAdsRoll to update so the check below uses current ad readiness rather than
			// the last timer-driven value.
			m_canAdsRoll.Update(true);
			
			if (canAdsRoll.value)
			{
				// First-time players get an explanation popup, and the ad is shown only if they
				// confirm. After the ad, the gold granted is the fee minus current gold, clamped
				// at 0. Example: fee 100, gold 80 grants 20, so the following Roll can take the
				// fee. Cancellation in the ad chain is caught by FutureUtils.CatchCancel.
				Future
					.Run(()	=> {
								if (m_tutorial.Get(Defines.Tutorial.RouletteAds).completed)
								{
									return Future.Value(true);
								}
								else
								{
									m_analytics.TutorialUpdate(Defines.Tutorial.RouletteAds, TutorialStepState.Started);
									
									var title		= Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_TITLE");
									var message		= Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_DESC");
									var okButton	= Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_OK");
									var noButton	= Localization.Localize("ROULETTE_NO_GOLD_ADS_POPUP_NO");
									return router.Alert(title, message, okButtonLabel: okButton, noButtonLabel: noButton)
										.Then(button =>
										      {
											      var ok = button == AlertButton.Positive;
											      if (ok)
											      {
												      m_tutorial.Get(Defines.Tutorial.RouletteAds).Complete();
												      m_analytics.TutorialUpdate(Defines.Tutorial.RouletteAds, TutorialStepState.Completed);
											      }
											      return Future.Value(ok);
										      });
								}
							})
					.Then(show => !show
									?	Future.Value()
									:   FutureUtils.CatchCancel(Future
										.Value()
										.Then(() => m_ads.ShowRouletteRewarded())
										.Then(() => context.ExecuteCommand(new GrantAwardCommand(AwardDef.NewGoldAward(Math.Max(0, m_account.spinGoldFee.value - m_account.gold.value)))))
										.Then(() => Future.Delayed(0.5f))
										.Then(() => Roll(SpinType.Gold))
										.Then(() => m_analytics.WatchRouletteRewardedAd())));
			}
			else
			{
				// No gold and no ad available: offer to go to the playground instead.
				var title		= Localization.Localize("ROULETTE_NO_GOLD_POPUP_TITLE");
				var message		= Localization.Localize("ROULETTE_NO_GOLD_POPUP_DESC");
				var okButton	= Localization.Localize("ROULETTE_NO_GOLD_POPUP_OK");
				var noButton	= Localization.Localize("ROULETTE_NO_GOLD_POPUP_NO");

				router.Alert(title, message, okButtonLabel: okButton, noButtonLabel: noButton)
					.Then(button =>
					      {
						      if (button == AlertButton.Positive)
						      {
							      router.OpenPlayground();
						      }
					      });
			}
		}

		public void OnTicketPlay()
		{
			if (m_rouletteSkinnerBox.currentStep.value == m_rouletteSkinnerBox.totalSteps.value)
			{
				return;
			}
			
			if (canTicketRoll.value)
			{
				Roll(SpinType.Ticket);
			}
			else
			{
				// Not enough tickets: the positive button opens the store.
				var title		= Localization.Localize("ROULETTE_NO_TICKET_POPUP_TITLE");
				var message		= Localization.Localize("ROULETTE_NO_TICKET_POPUP_DESC");
				var okButton	= Localization.Localize("ROULETTE_NO_TICKET_POPUP_OK");
				var noButton	= Localization.Localize("ROULETTE_NO_TICKET_POPUP_NO");

				router.Alert(title, message, okButtonLabel: okButton, noButtonLabel: noButton)
					.Then(button =>
					      {
						      if (button == AlertButton.Positive)
						      {
							      router.OpenStore();
						      }
					      });
			}
		}

		/// <summary>
		/// Completes the spin tutorial directly, so a spin also ends the tutorial mask step.
		/// </summary>
		private void Roll(SpinType spinType)
		{
			m_tutorial.Get(Defines.Tutorial.SpinRoulette).Complete();
			
			// Snapshot before m_isRolling is set, so the balance atoms switch to these values
			// rather than to a half-updated balance.
			m_beforeRollGold	= m_account.gold.value;
			m_beforeRollTicket	= m_account.tickets.value;
				
			m_isRolling.value	= true;
			
			// The animation starts before the server-side result exists. SetReward later tells the
			// roller where to stop.
			m_roller.Roll();
			m_rollEndAwaiter = new Completer();
			
			m_theme.Play();

			// The spin command freezes the shown amounts once its fee is taken. Increment's result
			// is the reward the roller lands on. After the roll ends, the lock is lifted, the
			// theme stops and the award popup shows. UpdateAmounts runs through WhenComplete, so
			// it runs whether or not those steps succeeded.
			Future.Value()
				.Then(() => context.ExecuteCommand(new SpinRouletteCommand(spinType) { onFeeTaken = () => Future.Sync(() => FreezeAmounts())}))
				.Then(() => m_rouletteSkinnerBox.Increment())
				.Then(reward => Future.Value()
				                      .Then(()	=> m_roller.SetReward(reward))
				                      .Then(()	=> m_rollEndAwaiter.future)
				                      .Then(()	=> m_isRolling.value = false)
				                      .Then(()	=> m_theme.Stop())
				                      .Then(()	=>
				                            {
					                            var text = Localization.Localize("YOUR_AWARD");
					                            return router.OpenGrab(text, reward);
				                            })
				                      .WhenComplete(()	=> UpdateAmounts())
				                      .Then(()  =>
				                            {
					                            // The 0.5 s delay lets the progress bar advance
					                            // after the popup closes rather than with it.
					                            Timer.Delayed(0.5f, () => m_skinnerBoxCurrentVisible.value = m_rouletteSkinnerBox.currentStep.value);
				                            })
				                      .Then(()  =>
				                            {
					                            // Opens collection 2 after each spin until the
					                            // GrabKnifeSet tutorial is completed.
					                            if (!m_tutorial.Get(Defines.Tutorial.GrabKnifeSet).completed)
					                            {
						                            router.OpenCollection(2);
					                            }
					                            
					                            return Future.Value();
				                            }));
		}
	}
}
