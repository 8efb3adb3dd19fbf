/*
 * While the pointer is pressed, draws a drag line between its start and end screen points. Both
 * points are converted into m_root's local space, the two markers are placed there, and the line
 * segments are spread evenly between them. Otherwise the whole root is hidden. The camera used for
 * the conversion is taken from Camera.main when the view activates.
 */
using UnityEngine;

namespace Assets.game.views.game
{
    public class GamePointerView : LegacyUIView<IGamePointerViewModel>
    {
        public RectTransform m_root;
        public RectTransform m_startPoint;
        public RectTransform m_endPoint;
        public RectTransform[] m_line;

        Camera m_camera;

        protected override void Activate()
        {
            base.Activate();
            // The camera is cached once per activation, so if the main camera changes later this
            // view keeps using the old one until it is re-activated.
            m_camera = Camera.main;
        }

        protected override void Render()
        {
            base.Render();

            var isPressed = model.isPointerPressed.value;
            if (!isPressed)
            {
                // The root is hidden before returning, so a released pointer leaves no stale line
                // on screen.
                m_root.gameObject.SetActive(false);
                return;
            }

            var startScreenPoint = model.pointerStartPoint.value;
            var endScreenPoint = model.pointerEndPoint.value;

            Vector2 startPointRootPosition;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_root, startScreenPoint, m_camera,
                out startPointRootPosition))
            {
                m_startPoint.anchoredPosition = startPointRootPosition;
            }

            Vector2 endPointRootPosition;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_root, endScreenPoint, m_camera,
                out endPointRootPosition))
            {
                m_endPoint.anchoredPosition = endPointRootPosition;
            }

            var fullLength = endPointRootPosition - startPointRootPosition;
            for (var i = 0; i < m_line.Length; ++i)
            {
                // Segment i sits at the centre of the i-th of n equal slices. With 4 segments the
                // fractions are 0.125, 0.375, 0.625 and 0.875.
                var newLineRootPosition = startPointRootPosition + fullLength * ((0.5f + i) / m_line.Length);

                m_line[i].anchoredPosition = newLineRootPosition;
            }

            // The root is shown only after every element is positioned, so no frame draws it at
            // stale positions.
            m_root.gameObject.SetActive(true);
        }
    }
}
