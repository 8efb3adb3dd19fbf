/*
 * Drives the scene background behind the knife. It masks the knife while the ground is visible,
 * and each frame it scales and fades a shadow by the knife's height above the ground collider. It
 * also plays shakes, particles and a crack mark when the knife lands or flies. The crack runs on
 * two tweens built once in Awake: a life tween shows it, waits, then starts the hide tween that
 * fades it out. Callers drive it through the knife event methods and read the trail, knife parent
 * and angle settings through the getters.
 */
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.game.views.background
{
    public sealed class BackgroundView : LegacyUIView<IBackgroundModel>
    {
        public ScreenSizeFilter[] m_screenSizeFilters;
        public Collider2D m_groundCollider;
        /// <summary>
        /// World height of the ground collider's top edge, used as zero height for the shadow.
        /// </summary>
        public Vector2 worldDeviation
        {
            get { return new Vector2(0, m_groundCollider.bounds.max.y); }
        }

        [Header("knife")]
        public RectMask2D m_knifeMask;
        public GameObject m_knifeRoot;
        public GameObject knifeParent { get { return m_knifeRoot; } }

        [Header("particles")]
        public RectTransform m_groundParticlesRoot;
        public ParticleSystem m_groundParticles;
        public RectTransform m_failParticlesRoot;
        public ParticleSystem m_failParticles;

        [Header("trail")]
        public PigeonCoopToolkit.Effects.Trails.TrailGroup m_trail;
        public PigeonCoopToolkit.Effects.Trails.TrailGroup trail { get { return m_trail; } }
        public float m_trailMinAngle;
        public float trailMinAngle { get { return m_trailMinAngle; } }
        public float m_trailMaxAngle = 270f;
        public float trailMaxAngle { get { return m_trailMaxAngle; } }

        [Header("effects")]
        public Image m_crack;
        public Vector2 m_crackOffset;
        public float m_crackLifetime = 1f;
        public float m_crackHideDuration = 0.4f;
        public Image m_shadow;
        public float m_shadowDistance;
        public float m_shadowOffset = 0.05f;
        public Utilities.CameraShake.CameraShake m_shake;

        public RectTransform m_knifeRect;
        public RectTransform knifeRect
        {
            get { return m_knifeRect; }
            set { m_knifeRect = value; }
        }
        private Vector2 m_shadowInitialSize;
        private Color m_shadowInitialColor;
        private int m_groundLayer;
        private TweenBase m_crackLifeTween = Tween.idle();
        private TweenBase m_crackHideTween = Tween.idle();
        /// <summary>
        /// Reused buffer for GetWorldCorners, filled in Unity's order: bottom-left, top-left,
        /// top-right, bottom-right.
        /// </summary>
        private readonly Vector3[] m_corners = new Vector3[4];


        /// <summary>
        /// Last values computed by UpdateShadow.
        /// </summary>
        [SerializeField] private float distance;
        [SerializeField] private float size;

        protected override void Awake()
        {
            base.Awake();
            m_crackLifeTween = Tween.sequence(
                Tween.invoke(() =>
                {
                    SetCrackAlpha(1f);
                }),
                Tween.delay(m_crackLifetime),
                Tween.invoke(() =>
                {
                    HideCrack();
                })
            );
            // The start alpha is a lambda that reads the crack's current alpha, not a fixed value.
            m_crackHideTween = Tween.fromTo(
                from: () => m_crack.color.a,
                to: () => 0f,
                duration: m_crackHideDuration,
                update: (val) =>
                {
                    SetCrackAlpha(val);
                }
            );

            m_shadowInitialSize = m_shadow.rectTransform.sizeDelta;
            m_shadowInitialColor = m_shadow.color;
            // Mask of the Ground layer, used by the crack raycast.
            m_groundLayer = LayerMask.GetMask("Ground");
        }

        protected override void Render()
        {
            bool isGroundVisible = model.isGroundVisible.value;
            // The knife mask is on only while the ground is visible.
            m_knifeMask.enabled = isGroundVisible;
        }

        protected override void Activate()
        {
            // Each activation starts with the crack fully transparent.
            SetCrackAlpha(0f);
            this.gameObject.SetActive(true);
        }

        protected override void Deactivate()
        {
            trail.ClearSystem(false);
            this.gameObject.SetActive(false);
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        void Update()
        {
            UpdateShadow();
        }

        private void UpdateShadow()
        {
            if (knifeRect == null)
            {
                return;
            }
            knifeRect.GetWorldCorners(m_corners);
            // Corners 0 and 2 are opposite, so their midpoint is the knife's centre.
            Vector3 knifeCenter = (m_corners[0] + m_corners[2]) / 2;
            distance = Mathf.Max(0f, knifeCenter.y - worldDeviation.y);
            // Height is clamped at zero, then passed through a log that is also clamped at zero.
            // With m_shadowOffset 0.05, a product distance * m_shadowDistance of 0.95 gives
            // log10(1) = 0, an invisible shadow, and 9.95 gives log10(10) = 1, the initial size
            // and alpha. At distance 0, log10(0.05) is negative and clamps to 0.
            size = Mathf.Max(0f, Mathf.Log10(distance * m_shadowDistance + m_shadowOffset));
            m_shadow.rectTransform.sizeDelta = m_shadowInitialSize * size;
            Color newColor = m_shadowInitialColor;
            // Alpha is scaled by the same factor as size, so the shadow fades as it shrinks.
            newColor.a *= size;
            m_shadow.color = newColor;
        }

        public void SetPositionShift(float xSign)
        {
            // Only the first filter gets the shift, while SetScaleX reaches every filter with y
            // kept at 1.
            m_screenSizeFilters[0].SetPositionShift(new Vector2(xSign, 0f));
        }

        public void SetScaleX(float scale)
        {
            foreach (var filter in m_screenSizeFilters)
            {
                filter.SetScale(new Vector2(scale, 1f));
            }
        }

        public void OnGrounded(bool success, bool perfect)
        {
            // Failure takes priority over perfect: a failed landing always uses the fail shake.
            if (!success)
            {
                m_shake.Shake("fail");
            }
            else if (perfect)
            {
                m_shake.Shake("perfect");
            }
            else
            {
                m_shake.Shake("success");
            }
        }

        public void OnKnifeFlying()
        {
            // A crack still within its lifetime is cut short and starts fading at once.
            if (m_crackLifeTween.isRunning)
            {
                m_crackLifeTween.Cancel();
                HideCrack();
            }
        }

        public void OnKnifeFree(Vector3 point)
        {
            // Particle systems are optional and are skipped when not assigned.
            if (m_failParticles)
            {
                m_failParticlesRoot.position = point;
                m_failParticles.Play();
            }
        }

        public void OnKnifeFreeze(Vector3 point)
        {
            if (m_groundParticles)
            {
                m_groundParticlesRoot.position = point;
                m_groundParticles.Play();
            }
            ShowCrack(point);
        }

        private void ShowCrack(Vector3 point)
        {
            // Cancels a running fade so it cannot lower the alpha that the life tween sets.
            if (m_crackHideTween.isRunning)
            {
                m_crackHideTween.Cancel();
            }

            knifeRect.GetWorldCorners(m_corners);
            Vector3 worldKnifePos = m_crack.transform.parent.InverseTransformPoint(point);
            // Midpoint of the knife's bottom edge (corners 0 and 3), raised one unit, then cast
            // down up to 10 units against the Ground layer.
            Vector3 crackRayPoint = (m_corners[0] + m_corners[3]) / 2 + Vector3.up;
            RaycastHit2D hit = Physics2D.Raycast(crackRayPoint, Vector2.down, 10f, m_groundLayer);
            Vector3 worldGroundPos = m_crack.transform.parent.InverseTransformPoint(hit.point);
            // The crack sits midway between the given point and the ground hit, with both in the
            // crack parent's local space.
            worldGroundPos = (worldGroundPos + worldKnifePos) / 2;
            // The offset along the knife's up axis is divided by the cosine of its z angle: a y
            // offset of 10 stays 10 when upright and becomes 20 at 60 degrees.
            Vector3 newPos = worldGroundPos + m_knifeRect.transform.up * m_crackOffset.y / Mathf.Cos(m_knifeRect.transform.eulerAngles.z * Mathf.Deg2Rad);
            m_crack.transform.localPosition = newPos;

            // The life tween sets full alpha first, so the crack appears as soon as it is placed.
            gameObject.StartTween(m_crackLifeTween);
        }

        private void HideCrack()
        {
            gameObject.StartTween(m_crackHideTween);
        }

        private void SetCrackAlpha(float val)
        {
            Color col = m_crack.color;
            col.a = val;
            m_crack.color = col;
        }
    }
}
