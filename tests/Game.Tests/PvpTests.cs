/*
 * Drives PvP through the booted game and its server: the knife-set lock, the menu, searching and
 * cancelling, and a full online fight to the result alert. It also checks the fight's countdown
 * clock directly and the replay path on lanes built outside any scene. A lane records its throws
 * to a byte stream, a second lane plays the stream back, and the test compares what both logged.
 * Malformed streams must each be reported once and never thrown. The game is shared and not
 * rebooted between tests, so any test that changes account state puts it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game;
using Assets.game.interactors;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.adapters;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.logic.playground.common.behaviours.replays;
using Assets.game.model.knife;
using Assets.game.model.shared.award;
using Assets.game.scenes.game.twoPlayer;
using Assets.game.scenes.pvpSearch;
using Assets.game.views.alertBox;
using Assets.game.views.game.pvp;
using Assets.game.views.mainMenu;
using Assets.game.views.pvpLock;
using Assets.game.views.pvpMenu;
using Assets.game.views.pvpSearch;
using Assets.plugins.ClientScsAdapter;
using CodeWriter.Config;
using CodeWriter.Unity;
using UnityEngine;
using Xunit;
using static BootedGame;

namespace Game.Tests
{
    // PvP through the booted game: the lock, the menu, the search and the online fight against the stand-in server.
    [Collection("game")]
    public class PvpTests
    {
        private readonly BootedGame m_game;

        public PvpTests(BootedGame game)
        {
            m_game = game;
        }

        // the PvP menu, with a knife set collected through the game's own award command
        private PvpMenuView ToPvpMenu()
        {
            var menu = m_game.ToMainMenu();
            // Every knife of the first set is granted, so the set counts as collected and the lock
            // popup must not show.
            var set = Locator.Resolve<KnifeSetsRepo>().GetKnifeSets().First();
            foreach (var knife in set.knives)
                Give(AwardDef.NewKnifeAward(knife));
            Click(menu, "pvpButton");
            var pvpMenu = WaitFor<PvpMenuView>();
            Assert.Null(Visible<PvpLockView>());
            return pvpMenu;
        }

        [Fact]
        public void PvpIsLockedUntilAKnifeSetIsCollected()
        {
            var menu = m_game.ToMainMenu();
            // the game can't reboot: a set another test collected is broken up (one knife held back) for this test
            var owned = account.knives.value;
            var interactor = Locator.Resolve<KnifeSetsInteractor>();
            // For each collected set, the first knife that isn't the active one is removed, so the
            // active knife stays owned while no set is complete.
            var held = Locator.Resolve<KnifeSetsRepo>().GetKnifeSets().Where(s => interactor.IsCollected(s).value)
                .Select(s => s.knives.First(k => k != account.activeKnife.value)).ToArray();
            account.knives.value = owned.Except(held).ToArray();
            try
            {
                Click(menu, "pvpButton");
                var lockView = WaitFor<PvpLockView>();
                // With no set collected the lock text reads current 0 of need 1.
                Assert.Equal(L("PVP_VIEW_HAVE_COLLECTION", "current", 0, "need", 1), lockView.m_text.text);
                Assert.EndsWith("0/1", lockView.m_text.text);
                Assert.Null(Visible<PvpMenuView>());
                Click(lockView, lockView.m_button.name);
                Assert.True(UnityPlayer.RunUntil(() => Visible<PvpLockView>() == null, 5f), "the lock popup did not close");
                Assert.NotNull(Visible<MainMenuView>());
            }
            finally
            {
                // Restoring the knife list in finally keeps later tests from finding PvP locked
                // even when an assert above fails.
                account.knives.value = owned;
            }
        }

        [Fact]
        public void SearchCountsAndCancelsThenFindsAnOpponent()
        {
            var pvpMenu = ToPvpMenu();
            // cancelled while the server signs in, as on the session's first search: no search once signed in
            typeof(Server).GetProperty("connected").SetValue(Server.instance, false);
            Click(pvpMenu, "serchButton");
            var timer = WaitFor<PvpSearchView>().m_timerView;
            Assert.Equal("0:00", timer.m_time.text);
            Assert.StartsWith(L("PVP_SEARCH_TEXT"), timer.m_searchingText.text);

            Click(Visible<PvpSearchView>(), "cancelButton");
            Assert.Same(pvpMenu, WaitFor<PvpMenuView>());
            int logged = log.Count;
            // Four seconds after cancelling, the server must be connected but no opponent may have
            // been found, checked only in log lines written since the cancel.
            Wait(4f);
            Assert.Null(Visible<PvpGameView>());
            Assert.True(Server.instance.connected);
            Assert.DoesNotContain(log.Skip(logged), line => line.StartsWith("PvP server: opponent found"));

            Click(pvpMenu, "serchButton");
            timer = WaitFor<PvpSearchView>().m_timerView;
            // Either the search clock reaches 0:01 or the fight has already opened within three
            // seconds; both count as a running search.
            Assert.True(UnityPlayer.RunUntil(() => timer.m_time.text == "0:01" || Visible<PvpGameView>() != null, 3f));
            WaitFor<PvpGameView>(4f);
        }

        [Fact]
        public void OnlineFightRunsBothLanesAndTheClockThenNamesTheWinner()
        {
            var pvpMenu = ToPvpMenu();
            Click(pvpMenu, "serchButton");
            var fight = WaitFor<PvpGameView>(5f);
            // Reaching 0:58 within five seconds shows the fight clock ticked at least twice.
            Assert.True(UnityPlayer.RunUntil(() => fight.m_time.text == "0:58", 5f), "the fight clock did not count down: " + fight.m_time.text);

            // a full-force swipe lands upright (the longest flight is a whole number of turns in every mode)
            int gold = account.gold.value;
            // The swipe runs from y 300 to y 900 on screen.
            Swipe(new Vector3(540, 300), new Vector3(540, 900));
            // The right score is the local lane's, so a throw that lands must lift it from 0 and
            // also add gold.
            Assert.True(UnityPlayer.RunUntil(() => fight.m_rightScore.text != "0", 3f), "the local throw did not score");
            Assert.True(account.gold.value > gold, "the local throw granted no gold");
            // The left playground of the active two-player scene is the opponent's lane.
            var opponent = ((TwoPlayerGameSceneBase)router.activeScene).leftPlayground.interactor.game;
            Assert.True(UnityPlayer.RunUntil(() => opponent.knifeState == KnifeState.Flying, 5f), "the opponent's lane did not throw");

            // the server names the side with the higher score, as each lane shows it
            var alert = WaitFor<AlertBoxView>(65f);
            Assert.Equal("0:00", fight.m_time.text);
            Assert.Equal("Игра окончена", alert.m_title.text);
            int local = int.Parse(fight.m_rightScore.text), remote = int.Parse(fight.m_leftScore.text);
            // The expected message is picked by comparing the two scores shown: local higher,
            // lower, or equal each map to one of three texts.
            Assert.Equal(local > remote ? "Победа" : local < remote ? "Поражение" : "Ничья", alert.m_message.text);
            Click(alert, "positioveButton");
            WaitFor<MainMenuView>();
        }

        // the fight clock's rule: from the total down to zero once a second, the end told once, and no ticks while stopped
        [Fact]
        public void CountDownTimerTicksToZeroAndEndsOnce()
        {
            // One-second ticks from a total of 3.
            var timer = new CountDownTimer(1f, 3);
            var ticks = new List<int>();
            int ends = 0;
            timer.timeChanged += (sender, e) => ticks.Add(e.Time);
            timer.timeEnd += (sender, e) => ends++;
            timer.Reset();
            Assert.Equal(3, timer.time);
            timer.Start();
            // After 1.5 seconds exactly one tick (to 2) has come; the two seconds while stopped
            // must add none.
            Wait(1.5f);
            timer.Stop();
            Wait(2f);
            Assert.Equal(new[] { 2 }, ticks);
            timer.Start();
            Wait(4f);
            Assert.Equal(new[] { 2, 1, 0 }, ticks);
            // After restarting, the clock reaches 0, and the end event has fired exactly once.
            Assert.Equal((1, 0), (ends, timer.time));
        }

        /// <summary>
        /// Writes a line for each mode change, score and fail, with the score and knife rotation,
        /// so a played lane and a replayed lane can be compared line by line.
        /// </summary>
        private class Log : LocalGameBehaviourBase
        {
            public readonly List<string> lines = new List<string>();
            public override void PostKnifeModeChanged(ILocalGame game, KnifeMode mode) { lines.Add("mode " + mode); }
            public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) { lines.Add("score " + game.score + " at " + game.knifeRotation); }
            public override void PostKnifeThrowFail(ILocalGame game, FailInfo info) { lines.Add("fail at " + game.knifeRotation); }
        }

        // a lane as PvpGameScene builds one (restarted a second after a fall), on the shipped knife and settings
        private static GameAdapter Lane(params ILocalGameBehaviour[] behaviours)
        {
            var config = Locator.Resolve<IConfig>();
            var game = new Assets.game.logic.playground.common.Game(config.GetRawNode(Defines.Config.Knives), config.GetRawNode(Defines.Config.Settings));
            // The restart-on-fail behaviour goes after the caller's behaviours, so a lane keeps
            // going after a fall without outside help.
            var lane = new GameAdapter(game, "knife01", "level01", behaviours.Concat(new[] { new RestartOnFailBehaviour(1f) }).ToArray());
            lane.SetKnifeMode(KnifeMode.Normal);
            lane.Restart();
            return lane;
        }

        private static void Play(GameAdapter lane, float seconds)
        {
            // Fixed 1/60 s steps, so 3.5 seconds is 210 updates and runs the same every time.
            for (int i = 0; i < seconds * 60; i++)
                lane.Update(1f / 60f);
        }

        // the recorded local lane plays back the same on another lane; a landing that differs is reported
        [Fact]
        public void RecordedThrowsPlayBackTheSame()
        {
            var stream = new ReplayStreamWriter();
            var played = new Log();
            var lane = Lane(new ReplayRecorderBehaviour(stream, true), played);
            // Three throws of different force, then a switch to Slow mode in place of a throw,
            // each followed by 3.5 seconds of play.
            foreach (var force in new[] { 1f, 0.4f, 0.6f, 0f })
            {
                if (force == 0f)
                    lane.SetKnifeMode(KnifeMode.Slow);
                else
                    lane.Throw(force);
                Play(lane, 3.5f);
            }
            lane.Throw(1f);
            Play(lane, 3f);
            // Together the steps must give three scores and at least one fail, so the stream holds
            // both kinds of landing.
            Assert.Contains(played.lines, l => l.StartsWith("fail"));
            Assert.Equal(3, played.lines.Count(l => l.StartsWith("score")));

            var replayed = new Log();
            var deltas = new List<float>();
            // Twenty seconds covers the 17 seconds recorded (four steps of 3.5 plus 3); any
            // out-of-sync landing would be added to deltas.
            Play(Lane(new ReplayPlayerBehaviour(new ReplayStreamReader(stream.data)) { gameOutOfSync = deltas.Add }, replayed), 20f);
            // The replaying lane logs one extra line first, skipped before comparing.
            Assert.Equal(played.lines, replayed.lines.Skip(1));
            Assert.Empty(deltas);

            // the last landing recorded a quarter turn off
            var data = stream.data;
            // The last four bytes are read as a float, raised by 90 and written back, so the final
            // recorded landing is a quarter turn off.
            BitConverter.GetBytes(BitConverter.ToSingle(data, data.Length - 4) + 90f).CopyTo(data, data.Length - 4);
            Play(Lane(new ReplayPlayerBehaviour(new ReplayStreamReader(data)) { gameOutOfSync = deltas.Add }), 20f);
            // Exactly one out-of-sync report comes, and it is -90 to three decimal places.
            Assert.Equal(-90f, Assert.Single(deltas), 3);
        }

        [Theory]
        [InlineData(new byte[0], "unknown replay version")]
        [InlineData(new byte[] { 2, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, "unknown replay version")]
        [InlineData(new byte[] { 1, 2, 0, 0 }, "truncated record at 1")]
        [InlineData(new byte[] { 1, 9, 0, 0, 0, 0, 0, 0, 0, 0 }, "unknown record type 9 at 1")]
        public void BrokenReplayStreamIsReportedAndNotPlayed(byte[] data, string message)
        {
            var reported = new List<string>();
            // Any stream fault goes to the invalidStream callback, collected here.
            var lane = Lane(new ReplayPlayerBehaviour(new ReplayStreamReader(data)) { invalidStream = reported.Add });
            Play(lane, 1f);
            Assert.Equal(message, Assert.Single(reported));
            // After a second of play the lane is still idle: nothing from a broken stream is
            // thrown.
            Assert.Equal(KnifeState.Idle, lane.knifeState);
        }
    }
}
