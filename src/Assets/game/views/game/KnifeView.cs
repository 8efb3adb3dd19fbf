/*
 * Renders the UI knife from its model. Render sets the uniform scale, stretches or squashes the
 * image by the compression value, and records whether the trail may emit. Update then turns
 * emission on only while the knife's z rotation lies inside an angle window. A trail assigned in
 * the inspector always wins. Without one, a custom trail can be attached at runtime: it is
 * reparented under the knife and handed back to its previous parent when replaced. The angle
 * limits follow whichever trail is active.
 */
using UnityEngine;
using UnityEngine.UI;
using PigeonCoopToolkit.Effects.Trails;

namespace Assets.game.views.game
{
    public sealed class KnifeView : LegacyUIView<IKnifeModel>
    {
        public RectTransform m_imageRect;
        public TrailGroup m_trail; // stock knives have a trail
        public float m_compressionPercentX = 0.3f;
        public float m_compressionPercentY = -0.3f;
        public float m_trailMinAngle = 0;
        public float m_trailMaxAngle = 270;
        
        /// <summary>
        /// The custom trail's previous parent is kept so the trail can be returned when it is
        /// replaced or cleared.
        /// </summary>
        private TrailGroup m_customTrail;
        private Transform m_customTrailParent;
        private bool m_emitTrail;
        private Vector2 m_initialImageRectSize;

        private TrailGroup trail
        {
            get { return m_trail ? m_trail : m_customTrail; }
        }

        private float trailMinAngle
        {
            get { return m_trail ? m_trailMinAngle : customTrailMinAngle; }
        }

        private float trailMaxAngle
        {
            get { return m_trail ? m_trailMaxAngle : customTrailMaxAngle; }
        }

        public float customTrailMinAngle { get; set; }
        public float customTrailMaxAngle { get; set; }

        // not all knives have a trail
        public TrailGroup customTrail
        {
            get { return m_customTrail; }
            set
            {
                // Assignments are ignored while an inspector trail exists, so that trail can never
                // be replaced.
                if (m_trail)
                {
                    return;
                }

                // The outgoing custom trail goes back to its former parent first. Assigning null
                // therefore just detaches the current one.
                if (m_customTrail != null)
                {
                    m_customTrail.transform.SetParent(m_customTrailParent, false);
                    m_customTrailParent = null;
                }

                m_customTrail = value;

                if (m_customTrail != null)
                {
                    m_customTrailParent = m_customTrail.transform.parent;
                    m_customTrail.transform.SetParent(transform, false);
                    m_customTrail.transform.localPosition = Vector3.back * 100; // make sure trail is drawn below all other elements
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_trail)
            {
                m_trail.transform.localPosition = Vector3.back * 100; // make sure trail is drawn below all other elements
            }

            // Captured once so compression always scales the authored size rather than compounding
            // on itself.
            m_initialImageRectSize = m_imageRect.sizeDelta;
        }

        private void Update()
        {
            if (trail)
            {
                if (m_emitTrail)
                {
                    // With limits 0 and 270, an angle of 100 emits, while 300 or exactly 0 does
                    // not, because both comparisons are strict.
                    var angle = transform.eulerAngles.z % 360;
                    // set trail flag in order angle
                    trail.Emit = angle > trailMinAngle && angle < trailMaxAngle;
                }
                else
                {
                    trail.Emit = false;
                }
            }
        }

        protected override void Render()
        {
            // The flag is only stored here and is applied in Update, which checks the angle every
            // frame.
            m_emitTrail = model.isFalling.value || model.isFlying.value;

            var scale = model.scale.value;
            gameObject.transform.localScale = Vector3.one * scale;

            var compression = model.compression.value;
            // Example: a 100x200 image at compression 1 becomes 130 wide and 140 tall. Compression
            // 0 restores the authored size.
            m_imageRect.sizeDelta = new Vector2(m_initialImageRectSize.x + m_initialImageRectSize.x * m_compressionPercentX * compression,
                                                m_initialImageRectSize.y + m_initialImageRectSize.y * m_compressionPercentY * compression);
        }
    }
}
