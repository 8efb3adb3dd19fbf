/*
 * Unit tests for the knife-flip rules. Each test builds a new GameAdapter over a Game made from
 * the inline JSON, with one Recorder behaviour attached. It throws with chosen forces and steps
 * frames until the knife comes down. The assertions then check the adapter's state and events, and
 * the ThrowInfo and FailInfo the Recorder gathered. Throws within one test build on each other:
 * the perfect row, the score and the mode carry over, so the order of the calls matters.
 */
using System.Collections.Generic;
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.adapters;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.model.knife;
using OEPFramework;
using Xunit;

namespace Game.Tests
{
    // The knife-flip rules of Game, driven through GameAdapter as the scenes drive it.
    // Tuning below: force 0..1 gives a flight of 0.5..2.5 s; Normal spins 360°/s, Fast 540°/s;
    // so force 0.25 is one full turn in Normal (a perfect landing).
    public class GameRulesTests
    {
        /// <summary>
        /// The landing angle decides the result: within 8° of upright is perfect, within 30° is a
        /// success, and within 60° is a failure marked so close. The per-mode spin rates and the
        /// score steps [2,10], which pay 7 and 9 gold, are what the worked numbers in the tests
        /// use.
        /// </summary>
        private const string Settings = @"{""knife_min_force"":0,""knife_max_force"":1,""knife_gravity"":8,
            ""knife_flight_time_min"":0.5,""knife_flight_time_max"":2.5,""knife_success_angle"":30,""knife_perfect_angle"":8,
            ""knife_so_close_angle"":60,""knife_spin_1"":36,""knife_spin_2"":360,""knife_spin_3"":540,""knife_spin_4"":720,
            ""score_per_flip"":1,""score_perfect"":1,""gold_per_flip"":1,""gold_perfect"":2,""score_steps"":[2,10],""score_steps_gold"":[7,9]}";
        /// <summary>
        /// "skilled" multiplies the mode's spin by 1.5 and pays 5 skill gold, which the last test
        /// checks only on a perfect landing. "plain" uses the mode rates unchanged.
        /// </summary>
        private const string Knives = @"{""plain"":{""size"":2},""skilled"":{""size"":2,""spin"":1.5,""skill"":""gold"",""skill_gold"":5}}";

        /// <summary>
        /// A behaviour that logs what the game tells it and can veto updates and throws through its
        /// two flags, so the tests can see the order of hooks and the game state at each hook.
        /// </summary>
        private class Recorder : LocalGameBehaviourBase
        {
            public readonly List<string> log = new List<string>();
            public readonly List<ThrowInfo> successes = new List<ThrowInfo>();
            public readonly List<FailInfo> fails = new List<FailInfo>();
            public bool allowUpdate = true, allowThrow = true;
            public int flips;

            /// <summary>
            /// Returning false makes GameAdapter.Update leave the knife untouched, as
            /// BehavioursMayVetoThrowsAndSteps checks with the rotation still at 0.
            /// </summary>
            public override bool PreUpdate(ILocalGame game, float dt) { return allowUpdate; }
            public override bool PreThrow(ILocalGame game, float force) { return allowThrow; }
            public override void PostKnifeModeChanged(ILocalGame game, KnifeMode mode) { log.Add("mode " + mode); }
            public override void PostKnifeRestart(ILocalGame game) { log.Add("restart " + game.knifeState); }
            public override void PostKnifeThrowing(ILocalGame game) { log.Add("throwing " + game.knifeState); }
            public override void PostKnifeFlip(ILocalGame game) { flips++; }
            public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) { successes.Add(info); log.Add("success " + game.score); }
            public override void PostKnifeThrowFail(ILocalGame game, FailInfo info) { fails.Add(info); }
        }

        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test starts with an empty
        /// Recorder.
        /// </summary>
        private readonly Recorder m_rec = new Recorder();
        private GameAdapter m_game;

        private GameAdapter Start(string knife = "plain", KnifeMode mode = KnifeMode.Normal)
        {
            m_game = new GameAdapter(new Assets.game.logic.playground.common.Game(Node(Knives), Node(Settings)), knife, "level", new ILocalGameBehaviour[] { m_rec });
            // The mode is set before Restart, which logs "mode Normal" once.
            // SameModeStillTellsTheBehaviours counts on that entry when it expects two.
            m_game.SetKnifeMode(mode);
            m_game.Restart();
            return m_game;
        }

        private static RawNode Node(string json)
        {
            return RawNode.Parse(json);
        }

        // throws with the force and runs 1/60 s frames until the knife is down
        private void Flip(float force)
        {
            m_game.Throw(force);
            // The 600-frame cap is 10 s of game time, well past the longest flight of 2.5 s, so a
            // knife that never lands ends the loop instead of hanging the test.
            for (int i = 0; i < 600 && m_game.knifeState == KnifeState.Flying; i++)
            {
                m_game.Update(1f / 60f);
            }
        }

        [Fact]
        public void ThrowSendsTheKnifeUpAndSpinning()
        {
            Start().Throw(0.25f);
            Assert.Equal(KnifeState.Flying, m_game.knifeState);
            // A quarter second at 360°/s turns the knife 90°, and by then it has risen above its
            // resting height of 1.
            m_game.Update(0.25f);
            Assert.True(m_game.knifePosition > 1f);
            Assert.Equal(90f, m_game.knifeRotation, 2);
        }

        [Fact]
        public void UprightLandingAfterFullTurnIsPerfect()
        {
            Start();
            Flip(0.25f);
            ThrowInfo info = Assert.Single(m_rec.successes);
            Assert.Equal(KnifeState.Grounded, m_game.knifeState);
            Assert.Equal(1f, m_game.knifePosition, 3);
            Assert.Equal(0f, m_game.knifeRotation);
            // One flip scores 1 plus 1 for the perfect landing, which gives a score of 2. It also
            // pays 1 flip gold and 2 perfect gold.
            Assert.Equal((1, 2, 1, 2, SkillType.None), (info.perfectRow, info.score, info.flipsGold, info.perfectGold, info.skill));
            Assert.Equal(2, m_game.score);
        }

        [Theory]
        [InlineData(0.275f, true, false)]   // 378°: 18° off, good but not perfect
        [InlineData(0.31f, false, true)]    // 403°: 43° off, so close
        [InlineData(0.375f, false, false)]  // 450°: lying flat
        public void LandingAngleDecides(float force, bool success, bool soClose)
        {
            Start();
            Flip(force);
            Assert.Equal(success ? 1 : 0, m_rec.successes.Count);
            if (success)
            {
                Assert.Equal((0, 1), (m_rec.successes[0].perfectRow, m_game.score));
                return;
            }
            // A failed landing leaves the score at 0 and the state at Fallen. The next frame moves
            // the knife to FreeFalling, and throws are ignored from then on.
            Assert.Equal(soClose, Assert.Single(m_rec.fails).soCloseFlip);
            Assert.Equal((0, KnifeState.Fallen), (m_game.score, m_game.knifeState));
            m_game.Update(1f / 60f);
            Assert.Equal(KnifeState.FreeFalling, m_game.knifeState);
            m_game.Throw(0.25f);
            Assert.Equal(KnifeState.FreeFalling, m_game.knifeState);
        }

        [Fact]
        public void UprightWithoutAFullTurnIsNoFlip()
        {
            Start(mode: KnifeMode.Slow);
            // In Slow with force 0, the flight lasts 0.5 s at 36°/s. The knife lands upright but
            // has made no full turn, so the throw fails and is not marked so close.
            Flip(0f); // 18°
            Assert.Empty(m_rec.successes);
            Assert.False(Assert.Single(m_rec.fails).soCloseFlip);
        }

        [Fact]
        public void EachFullTurnIsAFlipAndTheLastCompletesOnLanding()
        {
            Start();
            Flip(0.725f); // 702°: one turn in the air, the second as the blade goes in
            // Both turns count, even though the second one finishes only on landing. The 18° error
            // keeps the landing from being perfect, so the score and the flip gold come to 2 each.
            Assert.Equal(2, m_rec.flips);
            Assert.Equal((2, 2), (m_rec.successes[0].score, m_rec.successes[0].flipsGold));
            Flip(0.75f); // 720°
            Assert.Equal(4, m_rec.flips);
        }

        [Fact]
        public void PerfectRowGrowsAndResets()
        {
            Start();
            Flip(0.25f);
            Flip(0.25f);
            // The second perfect landing in a row gives a row of 2. The score is 1 + 2 = 3 and the
            // perfect gold is 2 × 2 = 4.
            Assert.Equal((2, 3, 4), (m_rec.successes[1].perfectRow, m_rec.successes[1].score, m_rec.successes[1].perfectGold));
            Flip(0.275f);
            Assert.Equal((0, 0), (m_rec.successes[2].perfectRow, m_rec.successes[2].perfectGold));
            Flip(0.25f);
            Assert.Equal(1, m_rec.successes[3].perfectRow);
            // This throw lands at 450° and fails. Because of that, the next perfect landing starts
            // a new row of 1 instead of making it 2.
            Flip(0.375f);
            m_game.RestartKnife();
            Flip(0.25f);
            Assert.Equal(1, m_rec.successes[4].perfectRow);
        }

        [Fact]
        public void ScoreStepsReachedGrantStepGold()
        {
            Start();
            Flip(0.275f); // 1
            Assert.Equal((-1, 0), (m_rec.successes[0].extraStep, m_rec.successes[0].extraStepGold));
            Flip(0.275f); // 2 reaches the first step
            // A total score of 2 reaches the first step, index 0, which pays the first step gold
            // of 7. The next score, 3, reaches no step, so its step index is -1.
            Assert.Equal((0, 7), (m_rec.successes[1].extraStep, m_rec.successes[1].extraStepGold));
            Flip(0.275f); // 3
            Assert.Equal(-1, m_rec.successes[2].extraStep);
        }

        [Fact]
        public void ModeSetsTheSpinAndRestartsTheModeScore()
        {
            Start();
            Flip(0.25f);
            var modes = new List<KnifeMode>();
            m_game.modeChanged += modes.Add;
            m_game.SetKnifeMode(KnifeMode.Fast);
            // Switching mode keeps the game score but starts the per-mode score again at 0.
            Assert.Equal((2, 0), (m_game.score, m_game.scoreOnCurrentMode));
            Flip(0.25f); // 540° in Fast: upside down
            Assert.Single(m_rec.fails);
            m_game.RestartKnife();
            // Force 1/12 gives a flight of 0.5 + 1/6 = 2/3 s, and at 540°/s that is exactly 360°.
            // The earlier failure reset the row, so this landing makes a row of 1.
            Flip(1f / 12f); // 2/3 s in Fast: one turn
            Assert.Equal(1, m_rec.successes[1].perfectRow);
            Assert.Equal((4, 2), (m_game.score, m_game.scoreOnCurrentMode));
            Assert.Equal(new[] { KnifeMode.Fast }, modes);
        }

        [Fact]
        public void SameModeStillTellsTheBehaviours()
        {
            Start();
            var modes = new List<KnifeMode>();
            m_game.modeChanged += modes.Add;
            m_game.SetKnifeMode(KnifeMode.Normal);
            // modeChanged fires only when the mode actually changes, but the behaviours hear about
            // every call.
            Assert.Empty(modes);
            Assert.Equal(2, m_rec.log.FindAll(l => l == "mode Normal").Count);
        }

        [Fact]
        public void RestartClearsTheScoreRestartKnifeKeepsIt()
        {
            Start();
            int restarted = 0, resets = 0;
            m_game.restarted += () => restarted++;
            m_game.knifeReset += () => resets++;
            Flip(0.25f);
            Flip(0.5f);
            m_game.RestartKnife();
            // RestartKnife keeps the score and resets only the knife. Restart clears both scores
            // and fires knifeReset as well, so resets reaches 2.
            Assert.Equal((2, KnifeState.Idle, 0, 1), (m_game.score, m_game.knifeState, restarted, resets));
            m_game.Restart();
            Assert.Equal((0, 0, 1, 2), (m_game.score, m_game.scoreOnCurrentMode, restarted, resets));
            Assert.Equal("restart Idle", m_rec.log[m_rec.log.Count - 1]);
        }

        [Fact]
        public void BehavioursMayVetoThrowsAndSteps()
        {
            Start();
            m_rec.allowThrow = false;
            m_game.Throw(0.25f);
            Assert.Equal(KnifeState.Idle, m_game.knifeState);
            m_rec.allowThrow = true;
            m_game.Throw(0.25f);
            Assert.Equal("throwing Flying", m_rec.log[m_rec.log.Count - 1]);
            // The knife is already flying, so this throw is ignored. The 0.25 flight goes on
            // unchanged.
            m_game.Throw(0.5f); // already flying: ignored
            m_rec.allowUpdate = false;
            m_game.Update(0.5f);
            Assert.Equal(0f, m_game.knifeRotation);
            m_rec.allowUpdate = true;
            // Throw(0.5f) inside Flip is ignored as well, because the knife is still in flight.
            // The knife therefore lands from the 0.25 force, perfect, with a row of 1.
            Flip(0.5f);
            Assert.Equal(1, Assert.Single(m_rec.successes).perfectRow);
        }

        [Fact]
        public void ScoreIsUpdatedBeforeSuccessIsTold()
        {
            Start();
            var scores = new List<int>();
            m_game.gameScoreChanged += scores.Add;
            m_game.knifeThrowSuccess += info => scores.Add(-m_game.score);
            Flip(0.25f);
            // The score event comes first. By the time knifeThrowSuccess runs, the score already
            // reads 2, which the handler records as -2.
            Assert.Equal(new[] { 2, -2 }, scores);
            Assert.Equal("success 2", m_rec.log[m_rec.log.Count - 1]);
        }

        [Fact]
        public void KnifeSetsSpinAndGoldSkillPaysOnPerfectLandings()
        {
            Start("skilled"); // spins 1.5 times faster: 540°/s in Normal
            // This flight lasts 0.7 s at 540°/s, which is 378°. That is a success but not perfect,
            // so the skill pays nothing.
            Flip(0.1f);       // 378°
            Flip(1f / 12f);   // 360°
            Assert.Equal((SkillType.None, 0), (m_rec.successes[0].skill, m_rec.successes[0].skillGold));
            Assert.Equal((SkillType.Gold, 5), (m_rec.successes[1].skill, m_rec.successes[1].skillGold));
        }
    }
}
