/*
 * Simulates each throw as a closed-form arc: Throw turns the force into a flight time, a launch
 * speed and a spin, and Update advances the clock, raising flip for each full turn, until the
 * frame that reaches the flight time calls Land. Land judges the landing angle, then either scores
 * the throw and raises success or resets the perfect row and raises fail. Every state change goes
 * through SetState. After a fall the knife can't be thrown again until RestartKnife or Restart
 * puts it back to Idle.
 */
using System;
using Assets.game.model.knife;
using OEPFramework;

namespace Assets.game.logic.playground.common
{
    /// <summary>
    /// The knife-flip simulation. A throw sends the knife up: the force sets the flight time, the knife mode and the
    /// knife set the spin. Each full turn in the air is a flip. The angle at which the knife comes back down decides:
    /// close enough to upright (after at least one turn) it sticks in the ground and scores, otherwise it falls.
    /// Tuning comes from settings.json (knife_*, score_*, gold_*) and, per knife, from knives.json.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Score thresholds used when score_steps is missing; crossing one pays the gold at the
        /// same index of the gold array.
        /// </summary>
        private static readonly int[] m_defaultSteps = { 10, 25, 50, 100, 250, 500 };
        private static readonly int[] m_defaultStepsGold = { 5, 10, 20, 50, 100, 200 };

        private readonly RawNode m_knives;
        private readonly RawNode m_settings;
        private readonly float m_minForce;
        private readonly float m_maxForce;
        private readonly float m_gravity;
        private readonly float m_minFlightTime;
        private readonly float m_maxFlightTime;
        private readonly float m_successAngle;
        private readonly float m_perfectAngle;
        private readonly float m_soCloseAngle;
        private readonly int m_scorePerFlip;
        private readonly int m_scorePerfect;
        private readonly int m_goldPerFlip;
        private readonly int m_goldPerfect;
        private readonly int[] m_steps;
        private readonly int[] m_stepsGold;

        // the knife
        private float m_size = 1f;
        private float m_spin = 1f;
        private SkillType m_skill;
        private int m_skillGold;

        // the flight
        private float m_flightTime;
        private float m_time;
        private float m_velocity;
        private float m_angularVelocity;
        private int m_flips;

        public KnifeMode knifeMode { get; private set; }
        public KnifeState state { get; private set; }
        public int score { get; private set; }
        public int scoreOnCurrentMode { get; private set; }
        public int perfectRow { get; private set; }
        /// <summary>Degrees about Z; 0 is upright.</summary>
        public float knifeRotation { get; private set; }
        /// <summary>Height of the knife's centre above the ground.</summary>
        public float knifePosition { get; private set; }

        public bool canThrow
        {
            get { return state == KnifeState.Idle || state == KnifeState.Grounded; }
        }

        public event Action<KnifeState> stateChanged;
        public event Action flip;
        public event Action<ThrowInfo> success;
        public event Action<FailInfo> fail;

        public Game(RawNode knivesSettings, RawNode settings)
        {
            m_knives = knivesSettings;
            m_settings = settings;
            m_minForce = settings.GetFloat("knife_min_force", 0f);
            m_maxForce = settings.GetFloat("knife_max_force", 1f);
            m_gravity = settings.GetFloat("knife_gravity", 8f);
            m_minFlightTime = settings.GetFloat("knife_flight_time_min", 0.6f);
            m_maxFlightTime = settings.GetFloat("knife_flight_time_max", 2f);
            m_successAngle = settings.GetFloat("knife_success_angle", 30f);
            m_perfectAngle = settings.GetFloat("knife_perfect_angle", 8f);
            m_soCloseAngle = settings.GetFloat("knife_so_close_angle", 60f);
            m_scorePerFlip = settings.GetInt("score_per_flip", 1);
            m_scorePerfect = settings.GetInt("score_perfect", 1);
            m_goldPerFlip = settings.GetInt("gold_per_flip", 1);
            m_goldPerfect = settings.GetInt("gold_perfect", 2);
            m_steps = settings.GetIntArray("score_steps") ?? m_defaultSteps;
            m_stepsGold = settings.GetIntArray("score_steps_gold") ?? m_defaultStepsGold;
            // Half the knife size is the height of the centre when the knife stands upright on the
            // ground.
            knifePosition = m_size / 2f;
        }

        public void SetKnife(string knife)
        {
            RawNode node = m_knives.GetNode(knife, '/');
            m_size = node.GetFloat("size", 1f);
            m_spin = node.GetFloat("spin", 1f);
            SkillType skill;
            // The skill name is parsed ignoring case, and an unknown name falls back to None.
            m_skill = Enum.TryParse(node.GetString("skill", "None"), true, out skill) ? skill : SkillType.None;
            m_skillGold = node.GetInt("skill_gold", 0);
            // Only an idle knife is moved to the new height; a flying or grounded knife keeps its
            // position until the next RestartKnife.
            if (state == KnifeState.Idle)
            {
                knifePosition = m_size / 2f;
            }
        }

        /// <summary>Returns true when the mode changed; the score on the new mode starts from zero.</summary>
        public bool SetKnifeMode(KnifeMode mode)
        {
            if (knifeMode == mode)
            {
                return false;
            }

            knifeMode = mode;
            scoreOnCurrentMode = 0;
            return true;
        }

        public void Restart()
        {
            score = 0;
            scoreOnCurrentMode = 0;
            perfectRow = 0;
            RestartKnife();
        }

        /// <summary>A new knife upright on the ground; the score stays.</summary>
        public void RestartKnife()
        {
            knifePosition = m_size / 2f;
            knifeRotation = 0f;
            SetState(KnifeState.Idle);
        }

        public bool Throw(float force)
        {
            if (!canThrow)
            {
                return false;
            }

            // Force is mapped onto 0..1 between knife_min_force and knife_max_force and clamped
            // there, and with equal or inverted bounds every throw counts as full force. With the
            // defaults 0 and 1, a force of 0.5 gives 0.5, so the flight time is 0.6 + 1.4 * 0.5 =
            // 1.3 seconds.
            float force01 = m_maxForce > m_minForce ? Math.Min(Math.Max((force - m_minForce) / (m_maxForce - m_minForce), 0f), 1f) : 1f;
            m_flightTime = m_minFlightTime + (m_maxFlightTime - m_minFlightTime) * force01;
            // A launch speed of g*T/2 brings the arc back to its starting height exactly at the
            // flight time: with g 8 and T 1.3 the speed is 5.2.
            m_velocity = m_gravity * m_flightTime / 2f;
            // Spin in degrees per second comes from knife_spin_ plus the mode's number, defaulting
            // to 180 plus 180 per mode, times the knife's spin. Mode 0 held for 1.3 s gives 234
            // degrees.
            m_angularVelocity = m_settings.GetFloat("knife_spin_" + (int)knifeMode, 180f + 180f * (int)knifeMode) * m_spin;
            m_time = 0f;
            m_flips = 0;
            knifeRotation = 0f;
            SetState(KnifeState.Flying);
            return true;
        }

        public void Update(float deltaTime)
        {
            // Fallen lasts for exactly one Update call, so listeners get stateChanged for Fallen
            // and then, on the next frame, for FreeFalling.
            if (state == KnifeState.Fallen)
            {
                // the knife hit the ground wrong: from now on it falls on its own
                SetState(KnifeState.FreeFalling);
                return;
            }

            if (state != KnifeState.Flying)
            {
                return;
            }

            // Clamping the clock makes the knife land exactly at the flight time whatever the last
            // frame's length, so its height comes back to half the size.
            m_time = Math.Min(m_time + deltaTime, m_flightTime);
            knifePosition = m_size / 2f + m_velocity * m_time - m_gravity * m_time * m_time / 2f;
            knifeRotation = m_angularVelocity * m_time;
            // One long frame can pass several multiples of 360 degrees, so the loop raises one
            // flip for each full turn passed.
            while ((m_flips + 1) * 360f <= knifeRotation)
            {
                Flip();
            }

            if (m_time >= m_flightTime)
            {
                Land();
            }
        }

        private void Land()
        {
            // The nearest whole turn and the distance to it decide the landing. At 234 degrees the
            // nearest turn is 1, which is 126 degrees off, beyond both default limits, so it is a
            // plain fail. At 700 degrees the nearest turn is 2, which is 20 degrees off, so it is
            // a success.
            int turns = (int)Math.Round(knifeRotation / 360f);
            float angle = Math.Abs(knifeRotation - turns * 360f);
            knifePosition = m_size / 2f;

            // A landing that rounds to zero turns fails even near upright, and the near-miss flag
            // needs at least one turn.
            if (turns < 1 || angle > m_successAngle)
            {
                perfectRow = 0;
                SetState(KnifeState.Fallen);
                if (fail != null)
                {
                    fail(new FailInfo(turns >= 1 && angle <= m_soCloseAngle));
                }
                return;
            }

            // the last turn completes as the blade goes in
            while (m_flips < turns)
            {
                Flip();
            }

            bool perfect = angle <= m_perfectAngle;
            perfectRow = perfect ? perfectRow + 1 : 0;
            // Each perfect landing adds score_perfect times the current row, so a third perfect
            // landing in a row with one flip scores 1 + 3 = 4 with the defaults.
            int throwScore = turns * m_scorePerFlip + (perfect ? m_scorePerfect * perfectRow : 0);
            int step = -1;
            // The loop keeps the highest step the throw crosses. From a score of 20, a throw of 35
            // passes 25 and 50, so step is 2 and the default gold for it is 20.
            for (int i = 0; i < m_steps.Length; i++)
            {
                if (score < m_steps[i] && score + throwScore >= m_steps[i])
                {
                    step = i;
                }
            }

            score += throwScore;
            scoreOnCurrentMode += throwScore;
            // Rotation is reset before the events fire, so handlers read 0 rather than the landing
            // angle.
            knifeRotation = 0f;
            bool skillUsed = perfect && m_skill != SkillType.None;
            ThrowInfo info = new ThrowInfo(
                throwScore,
                perfectRow,
                step,
                turns * m_goldPerFlip,
                perfect ? m_goldPerfect * perfectRow : 0,
                step >= 0 && step < m_stepsGold.Length ? m_stepsGold[step] : 0,
                skillUsed ? m_skill : SkillType.None,
                skillUsed ? m_skillGold : 0
            );

            SetState(KnifeState.Grounded);
            if (success != null)
            {
                success(info);
            }
        }

        private void Flip()
        {
            m_flips++;
            if (flip != null)
            {
                flip();
            }
        }

        private void SetState(KnifeState newState)
        {
            // Setting the current state again raises no event, so Restart on an idle knife stays
            // silent.
            if (state == newState)
            {
                return;
            }

            state = newState;
            if (stateChanged != null)
            {
                stateChanged(newState);
            }
        }
    }
}
