/*
 * Clips an Image with a shader instead of a UI Mask, using a target RectTransform as the visible
 * rectangle. The target's rectangle is recomputed on enable and whenever this object's rect
 * dimensions change, and it is written to the material as the _ClipMask vector. Pointer down, up
 * and click events raised on the target's EventTrigger are also passed on to an optional object
 * set through SetTargetClickObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.common.ui
{
    // UI Mask를 shader로 처리
    [RequireComponent(typeof(Image))]
    public class ClipMask : MonoBehaviour
    {
        // Shader 이름 변경 시, 수정하기
        const string ShaderName = @"UI/mask_ui_clip";
        /// <summary>
        /// Required: it supplies both the clip rectangle and the EventTrigger whose events are
        /// passed on.
        /// </summary>
        [SerializeField]
        EventTrigger _target = null;

        [SerializeField, HideInInspector]
        RectTransform _targetMask = null;

        [System.NonSerialized]
        Image _image = null;

        Image cacheImage
        {
            get
            {
                if (_image == null)
                    _image = GetComponent<Image>();

                return _image;
            }
        }

        [SerializeField, HideInInspector]
        GameObject _targetResendEventObject = null;


        void Awake()
        {
            // Without a target the component disables itself, so later UpdateMask calls return
            // early.
            if( _target == null )
            {
                this.enabled = false;
                Debug.LogError("ClipMask::Error: target is null!");
                return;
            }


            _targetMask = _target.GetComponent<RectTransform>();

            GetEntry(EventTriggerType.PointerDown).callback.AddListener(OnPointerDown);
            GetEntry(EventTriggerType.PointerUp).callback.AddListener(OnPointerUp);
            GetEntry(EventTriggerType.PointerClick).callback.AddListener(OnPointerClick);
        }



        void OnEnable()
        {
            UpdateMask();
        }

        /// <summary>
        /// Returns the target's existing entry for this event type, or appends a new empty one, so
        /// listeners go onto one entry per type.
        /// </summary>
        EventTrigger.Entry GetEntry(EventTriggerType type)
        {
            foreach( var entry in _target.triggers )
            {
                if (entry.eventID == type)
                    return entry;
            }


            EventTrigger.Entry temp = new EventTrigger.Entry()
            {
                eventID = type,
                callback = new EventTrigger.TriggerEvent(),
            };

            _target.triggers.Add(temp);

            return temp;
        }

        void OnPointerDown(BaseEventData data)
        {
            if( _targetResendEventObject != null )
            {
                // Hands the original event data to the IPointerDownHandler components on the
                // resend object; nothing is sent while that object is null.
                ExecuteEvents.Execute(_targetResendEventObject, data, 
                    (IPointerDownHandler handler, BaseEventData eventData) => 
                    {
                        handler.OnPointerDown((PointerEventData)eventData); 
                    }
                ); 

            }

        }

        void OnPointerUp(BaseEventData data)
        {
            if (_targetResendEventObject != null)
            {
                ExecuteEvents.Execute(_targetResendEventObject, data,
                    (IPointerUpHandler handler, BaseEventData eventData) =>
                    {
                        handler.OnPointerUp((PointerEventData)eventData);
                    }
                );

            }
        }

        void OnPointerClick(BaseEventData data)
        {
            if (_targetResendEventObject != null)
            {
                ExecuteEvents.Execute(_targetResendEventObject, data,
                    (IPointerClickHandler handler, BaseEventData eventData) =>
                    {
                        handler.OnPointerClick((PointerEventData)eventData);
                    }
                );

            }
        }

        /// <summary>
        /// This message concerns this object's rect, not the target's, so moving only the target
        /// does not refresh the clip. UpdateMask can also be run from the context menu.
        /// </summary>
        void OnRectTransformDimensionsChange()
        {
            UpdateMask();
        }

        /// <summary>
        /// Makes the Image draw with the clip shader. If its material is missing or uses another
        /// shader, a new material is created from that shader and assigned. Returns null when there
        /// is no Image.
        /// </summary>
        Material GetMaterial()
        {
            var image = cacheImage;
            if (image == null)
                return null;
            
            var resultMat = image.material;
            if (resultMat == null || resultMat.shader.name != ShaderName)
            {
                var newMat = new Material(Shader.Find(ShaderName));
                image.material = newMat;

                resultMat = newMat;
            }

            return resultMat;
        }

        [ContextMenu("UpdateMask")]
        void UpdateMask()
        {
            if (!enabled)
                return;


            var mat = GetMaterial();
            if (mat == null)
                return;


            // pivot을 이용해서 처리
            var targetMaskSize = _targetMask.rect.size;
            // position is the pivot's world position; dividing it by lossy scale puts it in the
            // same units as rect.size.
            var targetMaskPosition = (Vector2)_targetMask.position;
            var targetMaskScale = _targetMask.lossyScale;
            var targetMaskPivot = _targetMask.pivot;


            // mask의 position은 pivot 위치에 존재
            targetMaskPosition = new Vector2(
                targetMaskPosition.x / targetMaskScale.x,
                targetMaskPosition.y / targetMaskScale.y);

            // Subtracting pivot times size moves from the pivot to the bottom-left corner. For
            // example, world position (100, 50) with scale 1, size (200, 100) and pivot (0.5, 0.5)
            // gives (0, 0).
            targetMaskPosition -= new Vector2(
                targetMaskPivot.x * targetMaskSize.x,
                targetMaskPivot.y * targetMaskSize.y);

            // 상하좌우를 더함으로써, 가로, 세로 길이 구할 수 있음
            var resultVec = new Vector4(
                targetMaskPosition.x,
                targetMaskPosition.y,
                targetMaskPosition.x + targetMaskSize.x,
                targetMaskPosition.y + targetMaskSize.y);

            // Stored as (xMin, yMin, xMax, yMax); the example above gives (0, 0, 200, 100).
            mat.SetVector("_ClipMask", resultVec);

        }

        // 외부(버튼 제외 및 밖에 있는 화면을 눌러서 UI가 사라지는 기능 등)
        public void SetTargetClickObject(GameObject target)
        {
            _targetResendEventObject = target;
        }

    }
}
