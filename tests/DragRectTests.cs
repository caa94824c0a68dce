/*
 * Checks that DragRectClass turns pointer begin, drag and release events into the begin flag,
 * per-frame movement deltas and release velocity that a DragRecorder on its content records. One
 * test uses the free direction on the rect's own object; the other uses a vertical direction on a
 * separate m_ContentObj.
 */
using UnityEngine;
using Xunit;

namespace CustomUI.Tests
{
    public class DragRectTests
    {
        [Fact]
        public void PointerEventsBecomeDeltasAndAReleaseVelocity()
        {
            GameObject obj = Scene.NewRect("Drag", 200f, 200f);
            obj.transform.localPosition = new Vector3(40f, 30f, 0f);
            DragRecorder content = obj.AddComponent<DragRecorder>();
            DragRectClass dragRect = obj.AddComponent<DragRectClass>();
            dragRect.m_DragDirection = DragRectClass.DragDirection.Free;
            Engine.RunFrame(Scene.m_FrameTime);

            // The rect's offset of (40, 30) cancels out, so a move from (100, 50) to (90, 55) is
            // expected as one delta of (-10, 5).
            Scene.Drag(dragRect, new Vector2(100f, 50f), new Vector2(90f, 55f));
            Scene.Release(dragRect, new Vector2(86f, 55f));

            Assert.True(content.m_Begun);
            Assert.Equal(new[] { new Vector3(-10f, 5f, 0f) }, content.m_Deltas);
            // The release velocity comes from the last move over one frame: -4 units times 60
            // gives -240, and no y movement gives 0.
            Assert.Equal(-4f / Scene.m_FrameTime, content.m_Velocity.x, 2);
            Assert.Equal(0f, content.m_Velocity.y);

            // Released while the game is paused, with deltaTime 0: no velocity, not an infinite one.
            Scene.Drag(dragRect, new Vector2(86f, 55f), new Vector2(80f, 55f));
            Engine.RunFrame(0f);
            Scene.Release(dragRect, new Vector2(70f, 50f));
            Assert.Equal(Vector3.zero, content.m_Velocity);
        }

        [Fact]
        public void ContentObjIsFoundAndTheDirectionKept()
        {
            GameObject target = new GameObject("Content");
            DragRecorder content = target.AddComponent<DragRecorder>();
            DragRectClass dragRect = Scene.NewRect("Drag", 200f, 200f).AddComponent<DragRectClass>();
            dragRect.m_DragDirection = DragRectClass.DragDirection.Verticle;
            dragRect.m_ContentObj = target;
            Engine.RunFrame(Scene.m_FrameTime);

            Scene.Drag(dragRect, new Vector2(0f, 0f), new Vector2(30f, 40f));
            Scene.Release(dragRect, new Vector2(45f, 50f));

            // Only y is kept: the (30, 40) move gives (0, 40), and the release's 10 up gives 600 a
            // second while its 15 across is dropped.
            Assert.Equal(new[] { new Vector3(0f, 40f, 0f) }, content.m_Deltas);
            Assert.Equal(0f, content.m_Velocity.x);
            Assert.Equal(10f / Scene.m_FrameTime, content.m_Velocity.y, 2);
        }
    }
}
