// The caller's pieces for the tests (items, a recording card, a recording drag content) and the
// host's part (frames and pointer events), joined as the example joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The stand-in's frame loop is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomUI.Tests
{
    public class TestItem : ScriptableObject
    {
        public int m_Index;
    }

    /// <summary>
    /// Holds what the drag rect pushes to each card (its offset, its item and whether it shows) so
    /// that Layout can read those values back.
    /// </summary>
    public class TestCard : MonoBehaviour, ISubDragContentInterf
    {
        public TestItem m_Item;
        public Vector3 m_Offset;
        public bool m_Visable = true;

        /// <summary>
        /// Only the offset is kept; distancevalue is not stored.
        /// </summary>
        public void SetOffset(Vector3 offset, float distancevalue)
        {
            m_Offset = offset;
        }

        /// <summary>
        /// The as cast yields null for a null or non-TestItem object, so the card then holds no
        /// item and the method returns false.
        /// </summary>
        public bool RefreshRefrence(ScriptableObject obj)
        {
            m_Item = obj as TestItem;
            return null != m_Item;
        }

        public void SetVisable(bool bVis)
        {
            m_Visable = bVis;
        }
    }

    /// <summary>
    /// Records the drag content calls: whether the drag began, every delta in arrival order, and
    /// the velocity passed at release.
    /// </summary>
    public class DragRecorder : MonoBehaviour, IDragContentInterf
    {
        public bool m_Begun;
        public List<Vector3> m_Deltas = new List<Vector3>();
        public Vector3 m_Velocity;

        public void Drag(Vector3 delta)
        {
            m_Deltas.Add(delta);
        }

        public void DragBegin(PointerEventData eventData)
        {
            m_Begun = true;
        }

        public void DragEnd(Vector3 vel)
        {
            m_Velocity = vel;
        }
    }

    public static class Scene
    {
        /// <summary>
        /// Each RunFrame call advances one sixtieth of a second, about 0.0167.
        /// </summary>
        public const float m_FrameTime = 1f / 60f;

        public static GameObject NewRect(string name, float width, float height)
        {
            // The RectTransform is added at creation so that sizeDelta can be set straight away.
            GameObject obj = new GameObject(name, typeof(RectTransform));
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return obj;
        }

        public static GameObject NewPrefab()
        {
            return new GameObject("Card", typeof(TestCard));
        }

        public static List<ScriptableObject> NewItems(int count)
        {
            // Items get indexes 0 to count-1, so 3 gives 0, 1 and 2, and 0 gives an empty list.
            return Enumerable.Range(0, count).Select(i => (ScriptableObject)new TestItem { m_Index = i }).ToList();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                Engine.RunFrame(m_FrameTime);
            }
        }

        /// <summary>
        /// Sends OnBeginDrag at the first point and OnDrag at the others, one frame apart.
        /// </summary>
        public static void Drag(DragRectClass dragRect, params Vector2[] points)
        {
            // A single point only begins the drag, and an empty array sends no event and runs no
            // frame.
            for (int i = 0; i < points.Length; ++i)
            {
                PointerEventData eventData = new PointerEventData { position = points[i] };
                if (0 == i)
                {
                    dragRect.OnBeginDrag(eventData);
                }
                else
                {
                    dragRect.OnDrag(eventData);
                }
                // One frame after each event lets the drag rect react before the next point
                // arrives.
                Engine.RunFrame(m_FrameTime);
            }
        }

        public static void Release(DragRectClass dragRect, Vector2 point)
        {
            dragRect.OnEndDrag(new PointerEventData { position = point });
            Engine.RunFrame(m_FrameTime);
        }

        public static List<TestCard> Cards(GameObject parent)
        {
            // Children come in sibling order, and a child without a TestCard gives a null entry.
            return parent.transform.Cast<Transform>().Select(child => child.GetComponent<TestCard>()).ToList();
        }

        public static float Along(TestCard card, bool horizon)
        {
            // horizon true reads x, otherwise y.
            return horizon ? card.m_Offset.x : card.m_Offset.y;
        }

        /// <summary>
        /// The visible cards in order along the axis, as "item@position".
        /// </summary>
        public static string Layout(GameObject parent, bool horizon)
        {
            // OrderBy is stable, so equal positions keep sibling order; for example, visible items
            // 1 at x 120.04 and 0 at x -3 give "0@-3 1@120".
            return string.Join(" ", Cards(parent).Where(card => card.m_Visable)
                .OrderBy(card => Along(card, horizon))
                .Select(card => card.m_Item.m_Index + "@" + System.Math.Round(Along(card, horizon), 1)));
        }
    }
}
