/*
 * Places a physics knife body from its view model. While the model is not free-falling, LateUpdate
 * pins the transform to the model's angle and height, with the rigidbody unsimulated. When
 * free-falling begins, physics is switched on and the body gets a random launch impulse, after
 * which it moves on its own. A nullable cached flag detects these transitions, so the first
 * LateUpdate after a model is set always counts as a change. Init must run first: it supplies the
 * model, the horizontal deviation, the half size and the parent's starting position. GetSizeY and
 * GetCollisionPoint measure the polygon collider in world space.
 */
using System;
using UnityEngine;

namespace Assets.game.views.game
{
    public class KnifeBodyView : MonoBehaviour
    {
        /// <summary>
        /// Lower and upper launch angles in radians, picked by the parent's x: near the centre,
        /// right of it, or left of it.
        /// </summary>
        private static readonly float[][] m_forceAngles = new float[][]
        {
            new float[] { Mathf.Deg2Rad * 120.0f, Mathf.Deg2Rad * 60.0f },
            new float[] { Mathf.Deg2Rad * 90.0f, Mathf.Deg2Rad * 60.0f },
            new float[] { Mathf.Deg2Rad * 120.0f, Mathf.Deg2Rad * 90.0f }
        };

        [SerializeField] private GameObject debugMarkerBladePrefab;
        [SerializeField] private GameObject debugMarkerPrefab;

        private IKnifeBodyViewModel m_model;
        private Vector3 m_worldDeviation;
        private PolygonCollider2D m_poly;
        private float m_halfSize;
        private Vector3 m_initialParentPosition;

        private Rigidbody2D m_rigidbody2DCache;
        private Rigidbody2D rigidbody2D
        {
            // The Rigidbody2D is looked up on first use and reused afterwards.
            get { return m_rigidbody2DCache ?? (m_rigidbody2DCache = GetComponent<Rigidbody2D>()); }
        }
        private GameObject debugMarkerBlade;
        private GameObject debugMarker;
        /// <summary>
        /// Null until the first LateUpdate, so the initial state always runs StopFreeFalling or
        /// StartFreeFalling once.
        /// </summary>
        private bool? m_oldFreezed;

        private void Awake()
        {
            m_poly = GetComponent<PolygonCollider2D>();
        }

        public void Init(IKnifeBodyViewModel knife, Vector2 worldDeviation, float size)
        {
            m_worldDeviation = worldDeviation;
            m_model = knife;
            gameObject.SetActive(false);

            transform.localPosition = Vector3.zero + new Vector3(m_worldDeviation.x, 0, 0);
            transform.localRotation = Quaternion.identity;

            // deactive / activate to reset velocity
            gameObject.SetActive(true);

            // Half the size offsets the pose in LateUpdate and sets the gizmo length.
            m_halfSize = size * 0.5f;

            // Saved so the grounded offset in LateUpdate measures how far the parent has moved
            // since Init.
            m_initialParentPosition = transform.parent.position;
        }

        public void Drop()
        {
        }

        public void StopFreeFalling()
        {
            // Physics is switched off and all motion zeroed before the pose reset, so the
            // rigidbody carries no leftover velocity or spin into the frozen state.
            rigidbody2D.simulated = false;
            rigidbody2D.interpolation = RigidbodyInterpolation2D.None;
            rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
            rigidbody2D.constraints = RigidbodyConstraints2D.None;
            rigidbody2D.velocity = Vector2.zero;
            rigidbody2D.angularVelocity = 0f;
            rigidbody2D.gravityScale = 0f;

            // deactive / activate to reset velocity
            gameObject.SetActive(false);

            transform.localPosition = Vector3.zero + new Vector3(m_worldDeviation.x, 0, 0);
            transform.localRotation = Quaternion.identity;

            // deactive / activate to reset velocity
            gameObject.SetActive(true);
        }

        private void StartFreeFalling()
        {
            rigidbody2D.simulated = true;
            rigidbody2D.interpolation = RigidbodyInterpolation2D.None;
            rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            rigidbody2D.constraints = RigidbodyConstraints2D.None;
            rigidbody2D.velocity = Vector2.zero;
            rigidbody2D.angularVelocity = 0f;
            rigidbody2D.gravityScale = 1.7f;

            // The launch range depends on the parent's world x. If |x| < 1 the angle lies between
            // 120° and 60°, if x > 0 between 90° and 60° (up and to the right), and otherwise
            // between 120° and 90° (up and to the left).
            var deviation = transform.parent.position.x;

            float[] forceAngles = System.Math.Abs(deviation) < 1.0f
                ? m_forceAngles[0]
                : (deviation > 0)
                    ? m_forceAngles[1]
                    : m_forceAngles[2];

            var rndAngle = Mathf.Lerp(forceAngles[0], forceAngles[1], UnityEngine.Random.value);
            // The direction vector is unit length, so the impulse magnitude is always 5 * 1.1 =
            // 5.5.
            var force = new Vector2(Mathf.Cos(rndAngle), Mathf.Sin(rndAngle));

            rigidbody2D.AddForce(force * 5 * 1.1f, ForceMode2D.Impulse);
            rigidbody2D.AddTorque(0.39999998f, ForceMode2D.Impulse);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawLine(transform.position, transform.position + transform.up * m_halfSize * 2);
        }

        public void LateUpdate()
        {
            if (m_model == null)
            {
                return;
            }

            var freezed = !m_model.freeFalling;

            // The state counts as changed on the first call (no cached value) or whenever
            // free-falling flips.
            var stateChanged = !m_oldFreezed.HasValue || m_oldFreezed.Value != freezed;
            if (stateChanged)
            {
                m_oldFreezed = freezed;
            }

            if (stateChanged)
            {
                if (freezed)
                {
                    StopFreeFalling();
                }
                else
                {
                    StartFreeFalling();
                }
            }
            
            // While frozen the pose is set every frame. On the frame free-falling starts, the pose
            // is set once after StartFreeFalling, and physics drives the body from then on.
            if (freezed || stateChanged)
            {
                transform.rotation = Quaternion.AngleAxis(m_model.angle, Vector3.forward);

                // When grounded, adds the parent's full displacement since Init. Otherwise nothing
                // is added.
                var rotDiv = m_model.grounded
                                ? transform.parent.position - m_initialParentPosition
                                : Vector3.zero;
                // The half-size offset against the body's up axis keeps the point m_halfSize along
                // that axis at the model position for any angle, so rotation swings the body
                // around that point.
                transform.position = m_model.positionY * Vector3.up + m_worldDeviation +
                                     transform.up * -m_halfSize +
                                     transform.parent.position.x * Vector3.right + rotDiv;
            }
        }

        private Vector2 TransformTrajectoryPoint(Vector3 trajectoryPos)
        {
            // Applies the same horizontal offsets LateUpdate uses, namely the deviation and the
            // parent's x, to a trajectory point.
            return trajectoryPos + m_worldDeviation + transform.parent.position.x * Vector3.right;
        }

        /// <summary>
        /// Returns the world-space vertical extent of the collider's vertices, so the result
        /// changes with the current rotation and scale. The collider needs at least one point.
        /// </summary>
        public float GetSizeY()
        {
            var points = m_poly.points;

            var topPoint = LocalPointToWorldSpace(points[0]);
            var bottomPoint = LocalPointToWorldSpace(points[0]);

            foreach (var point in points)
            {
                var worldSpacePoint = LocalPointToWorldSpace(point);

                if (worldSpacePoint.y > topPoint.y)
                {
                    topPoint = worldSpacePoint;
                }

                if (worldSpacePoint.y < bottomPoint.y)
                {
                    bottomPoint = worldSpacePoint;
                }
            }

            return (topPoint - bottomPoint).y; 
        }

        public Vector3 GetCollisionPoint()
        {
            var points = m_poly.points;
            var lowestPoint = LocalPointToWorldSpace(points[0]); //берем первый элемент за самый низкий

            foreach (var point in points)
            {
                var worldSpacePoint = LocalPointToWorldSpace(point); //трансформируем локальные координаты в мировые
                if (worldSpacePoint.y < lowestPoint.y) //сравниваем точки
                {
                    lowestPoint = worldSpacePoint; //в итоге найдем нижнюю точку
                }
            }

            // The lowest vertex keeps its x and z, but its y is replaced with the deviation's y.
            return new Vector3(lowestPoint.x, m_worldDeviation.y, lowestPoint.z);
        }

        // из локальных (для текущего родителя) в мировые координаты
        private Vector3 LocalPointToWorldSpace(Vector2 point)
        {
            return transform.TransformPoint(new Vector3(point.x, point.y, 0));
        }
    }
}
