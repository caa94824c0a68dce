// Plays the host (the engine's frames and pointer events) and the caller (items and card prefab).
using System;
using System.Collections.Generic;
using System.Linq;
using CustomUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomUIExample
{
    /// <summary>
    /// The payload a card binds to; its m_Title is the label Print shows for each card.
    /// </summary>
    public class Item : ScriptableObject
    {
        public string m_Title;
    }

    /// <summary>
    /// Implements ISubDragContentInterf by writing only to its own fields and transform, which
    /// VisableCards and Print then read back.
    /// </summary>
    public class Card : MonoBehaviour, ISubDragContentInterf
    {
        public Item m_Item;
        /// <summary>
        /// Cards start visible; VisableCards skips any card whose flag has been cleared.
        /// </summary>
        public bool m_Visable = true;

        /// <summary>
        /// The offset is written straight into localPosition, which VisableCards sorts by and Print
        /// shows.
        /// </summary>
        public void SetOffset(Vector3 offset, float distancevalue)
        {
            transform.localPosition = offset;
        }

        /// <summary>
        /// Binds only Items: any other ScriptableObject, or null, leaves m_Item null and answers
        /// false.
        /// </summary>
        public bool RefreshRefrence(ScriptableObject obj)
        {
            m_Item = obj as Item;
            return null != m_Item;
        }

        public void SetVisable(bool bVis)
        {
            m_Visable = bVis;
        }
    }

    public static class Program
    {
        /// <summary>
        /// One frame at 60 frames a second, about 0.0167 s; every Engine.RunFrame call here uses
        /// it.
        /// </summary>
        const float m_FrameTime = 1f / 60f;
        /// <summary>
        /// The last focus index reported by either scene's focus action, shared by both scenes; -1
        /// until the first report.
        /// </summary>
        static int m_ReportedFocus = -1;

        public static void Main()
        {
            // The prefab holds a Card and a plain Transform and is never parented, so it is not
            // among the children Print lists.
            GameObject prefab = new GameObject("Card", typeof(Card));

            Console.WriteLine("Scene 1: looping carousel, 10 items in a 450 x 100 view");
            GameObject carousel = new GameObject("Carousel", typeof(RectTransform));
            carousel.GetComponent<RectTransform>().sizeDelta = new Vector2(450f, 100f);
            LoopDragContentsClass loop = carousel.AddComponent<LoopDragContentsClass>();
            loop.m_DisplayPrefab = prefab;
            loop.m_AutoMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            DragRectClass loopDrag = carousel.AddComponent<DragRectClass>();
            loopDrag.m_DragDirection = DragRectClass.DragDirection.Horizon;
            // The engine calls Awake and Start only inside a frame, so this frame runs them for
            // both new components before the focus action and items are set.
            Engine.RunFrame(m_FrameTime);
            loop.SetFocusAction(focus => m_ReportedFocus = focus);
            for (int i = 0; i < 10; ++i)
            {
                loop.AddSubContent(new Item { m_Title = "item" + i }, false);
            }
            loop.FinishAddSubContent(0);
            Print("FinishAddSubContent(0)", carousel.transform, true);
            // Five events a frame apart: the pointer begins at x 250 and ends at x 0, a drag of
            // 250 to the left.
            Drag(loopDrag, new Vector2(250f, 0f), new Vector2(200f, 0f), new Vector2(125f, 0f), new Vector2(50f, 0f), new Vector2(0f, 0f));
            Print("dragged 250 to the left", carousel.transform, true);
            // Three seconds is about 180 frames, time for the glide after release to stop and
            // snap.
            RunFrames(3f);
            Print("glided and snapped", carousel.transform, true);
            // Stepping backward from the focus, item 9 is first reported by the step across the seam.
            do
            {
                loop.MoveBackward();
                // Each step gets its full m_AutoMoveTime plus 0.1 s of frames before the layout is
                // printed.
                RunFrames(loop.m_AutoMoveTime + 0.1f);
                Print("MoveBackward", carousel.transform, true);
            } while (9 != m_ReportedFocus);

            Console.WriteLine();
            Console.WriteLine("Scene 2: bounded vertical strip, 4 items, dragged through m_ContentObj");
            GameObject strip = new GameObject("Strip", typeof(RectTransform));
            strip.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 300f);
            NonLoopDragContentsClass nonLoop = strip.AddComponent<NonLoopDragContentsClass>();
            nonLoop.m_DisplayPrefab = prefab;
            nonLoop.m_AutoMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            nonLoop.m_ItemDirection = NonLoopDragContentsClass.ItemDirection.Verticle;
            // The drag handler sits on a separate, unparented object and reaches the strip through
            // m_ContentObj.
            GameObject touchArea = new GameObject("TouchArea", typeof(RectTransform));
            DragRectClass stripDrag = touchArea.AddComponent<DragRectClass>();
            stripDrag.m_DragDirection = DragRectClass.DragDirection.Verticle;
            stripDrag.m_ContentObj = strip;
            Engine.RunFrame(m_FrameTime);
            nonLoop.SetFocusAction(focus => m_ReportedFocus = focus);
            for (int i = 0; i < 4; ++i)
            {
                nonLoop.AddSubContent(new Item { m_Title = "item" + i }, false);
            }
            nonLoop.FinishAddSubContent(0);
            Print("FinishAddSubContent(0)", strip.transform, false);
            Drag(stripDrag, new Vector2(0f, 0f), new Vector2(0f, -150f), new Vector2(0f, -300f), new Vector2(0f, -450f), new Vector2(0f, -480f));
            Print("dragged 480 down, past the last card", strip.transform, false);
            RunFrames(3f);
            Print("glided and snapped", strip.transform, false);
            bool moved = nonLoop.MoveForward2();
            RunFrames(nonLoop.m_AutoMoveTime + 0.1f);
            Print("MoveForward2 answered " + moved, strip.transform, false);
            moved = nonLoop.MoveBackward2();
            RunFrames(nonLoop.m_AutoMoveTime + 0.1f);
            Print("MoveBackward2 answered " + moved, strip.transform, false);
        }

        /// <summary>
        /// Sends a begin, drags and an end through the pointer handlers, one frame apart.
        /// </summary>
        static void Drag(DragRectClass dragRect, params Vector2[] positions)
        {
            // With one position only OnBeginDrag is sent, and with none nothing is sent; with two
            // or more, the first begins, the last ends and any between are drags.
            for (int i = 0; i < positions.Length; ++i)
            {
                PointerEventData eventData = new PointerEventData { position = positions[i] };
                if (0 == i)
                {
                    dragRect.OnBeginDrag(eventData);
                }
                else if (positions.Length - 1 == i)
                {
                    dragRect.OnEndDrag(eventData);
                }
                else
                {
                    dragRect.OnDrag(eventData);
                }
                // A frame after every event gives the handler a nonzero Time.deltaTime between
                // pointer samples.
                Engine.RunFrame(m_FrameTime);
            }
        }

        static void RunFrames(float seconds)
        {
            // Frames are counted by adding m_FrameTime until seconds is reached, so the count
            // rounds up; 0.6 s gives about 36 frames.
            for (float t = 0f; t < seconds; t += m_FrameTime)
            {
                Engine.RunFrame(m_FrameTime);
            }
        }

        static IEnumerable<Card> VisableCards(Transform parent, bool horizon)
        {
            // Every child of parent must carry a Card; hidden cards are left out and the rest are
            // sorted along the drag axis, so they print in screen order.
            return parent.Cast<Transform>().Select(child => child.GetComponent<Card>())
                .Where(card => card.m_Visable)
                .OrderBy(card => horizon ? card.transform.localPosition.x : card.transform.localPosition.y);
        }

        static void Print(string step, Transform parent, bool horizon)
        {
            // Each card prints as its item's title, an @ and its local x or y, for example
            // item0@0.
            Console.WriteLine("  " + step + ": reported focus " + m_ReportedFocus + " | "
                + string.Join(" ", VisableCards(parent, horizon).Select(card => card.m_Item.m_Title + "@"
                + (horizon ? card.transform.localPosition.x : card.transform.localPosition.y))));
        }
    }
}
