/*
 * Converts pointer drags over this RectTransform into local-space movement and forwards it to a
 * drag content component, keeping only one axis when m_DragDirection asks for it. OnBeginDrag
 * records the starting local point and notifies the content. Each OnDrag sends the difference from
 * the previous point. OnEndDrag turns the last step into a release velocity by dividing it by the
 * frame time. The content is resolved in Awake, so m_ContentObj must be assigned before then.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomUI
{
    [RequireComponent(typeof(RectTransform))]
    public class DragRectClass : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum DragDirection
        {
            Horizon = 0,
            Verticle,
            Free,
        }

        /// <summary>
        /// Chooses which components of each delta are forwarded; Free keeps both x and y.
        /// </summary>
        public DragDirection m_DragDirection;
        /// <summary>
        /// Resolved once in Awake, from m_ContentObj, or from this GameObject when m_ContentObj is
        /// empty.
        /// </summary>
        IDragContentInterf m_Content;
        public GameObject m_ContentObj;

        /// <summary>
        /// Last pointer point in this rect's local space; every handler replaces it, so deltas are
        /// per event rather than since the drag began.
        /// </summary>
        Vector2 m_LastDragPos;

        #region Interface
        
        public void OnBeginDrag(PointerEventData eventData)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(),
                eventData.position, eventData.pressEventCamera, out pos);
            m_LastDragPos = pos;
            m_Content.DragBegin(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(),
                eventData.position, eventData.pressEventCamera, out pos);
            // Example: previous point (10, 5) and current (14, 2) give delta (4, -3); Horizon
            // forwards (4, 0, 0).
            Vector2 delta = pos - m_LastDragPos;
            m_LastDragPos = pos;
            switch (m_DragDirection)
            {
                case DragDirection.Horizon:
                    m_Content.Drag(new Vector3(delta.x, 0f, 0f));
                    break;
                case DragDirection.Verticle:
                    m_Content.Drag(new Vector3(0f, delta.y, 0f));
                    break;
                // Reached by Free, which forwards both axes.
                default:
                    m_Content.Drag(new Vector3(delta.x, delta.y, 0f));
                    break;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(),
                eventData.position, eventData.pressEventCamera, out pos);
            // The velocity uses only the final event's step over one frame's duration; a 6-unit
            // step at deltaTime 0.02 gives 300 units per second.
            Vector2 delta = pos - m_LastDragPos;
            m_LastDragPos = pos;
            // With the game paused (time scale 0) deltaTime is zero, so the release carries no
            // velocity.
            if (Time.deltaTime <= 0f)
            {
                m_Content.DragEnd(Vector3.zero);
                return;
            }
            switch (m_DragDirection)
            {
                case DragDirection.Horizon:
                    m_Content.DragEnd(new Vector3(delta.x / Time.deltaTime, 0f, 0f));
                    break;
                case DragDirection.Verticle:
                    m_Content.DragEnd(new Vector3(0f, delta.y / Time.deltaTime, 0f));
                    break;
                default:
                    m_Content.DragEnd(new Vector3(delta.x / Time.deltaTime, delta.y / Time.deltaTime, 0f));
                    break;
            }
        }
        #endregion
        void Awake()
        {
            // With no object assigned, the content is looked up on this same GameObject; otherwise
            // only m_ContentObj is searched, and nothing is logged.
            if(null == m_ContentObj)
            {
                m_Content = GetComponent<IDragContentInterf>();
                if(null == m_Content)
                {
                    Debug.Log("Content:null");
                }
                else
                {
                    Debug.Log("Content:OK");
                }
            }
            else
            {
                m_Content = m_ContentObj.GetComponent<IDragContentInterf>();
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
