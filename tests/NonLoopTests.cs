/*
 * Checks NonLoopDragContentsClass as a bounded strip with one card for each item. The tests cover
 * how the fill lays cards around the focus, how drags slow and stop beyond the first and last
 * cards, how steps move one card and stop at the ends, and how a failed fill or an out-of-range
 * focus is handled. NewStrip builds each strip as NewLoop does, running a frame for Awake and
 * Start before the focus action and items are set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CustomUI.Tests
{
    public class NonLoopTests
    {
        /// <summary>
        /// Fresh for each test, as xUnit makes a new instance per test.
        /// </summary>
        List<int> m_Reported = new List<int>();

        NonLoopDragContentsClass NewStrip(GameObject obj, GameObject prefab, List<ScriptableObject> items, int focus,
            NonLoopDragContentsClass.ItemDirection direction = NonLoopDragContentsClass.ItemDirection.Horizon)
        {
            NonLoopDragContentsClass strip = obj.AddComponent<NonLoopDragContentsClass>();
            strip.m_DisplayPrefab = prefab;
            strip.m_AutoMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            strip.m_ItemDirection = direction;
            Engine.RunFrame(Scene.m_FrameTime);
            strip.SetFocusAction(m_Reported.Add);
            foreach (ScriptableObject item in items)
            {
                strip.AddSubContent(item, false);
            }
            strip.FinishAddSubContent(focus);
            return strip;
        }

        [Fact]
        public void FillingLaysOneCardAnItemAroundTheFocusAndClearingEmptiesIt()
        {
            GameObject obj = Scene.NewRect("Strip", 300f, 100f);
            NonLoopDragContentsClass strip = NewStrip(obj, Scene.NewPrefab(), Scene.NewItems(4), 2);

            Assert.Equal(new[] { 2 }, m_Reported);
            // Four cards, one per item, 100 apart, with the focus, item 2, at 0.
            Assert.Equal("0@-200 1@-100 2@0 3@100", Scene.Layout(obj, true));

            // Built again without clearing: the old cards are destroyed, not left behind.
            strip.AddSubContent(new TestItem { m_Index = 4 }, true);
            Assert.Equal("0@0 1@100 2@200 3@300 4@400", Scene.Layout(obj, true));

            strip.ClearSubContent();
            Assert.Equal(-1, m_Reported.Last());
            Assert.Empty(Scene.Cards(obj));
        }

        [Fact]
        public void DragStopsPastTheLastCardThenTheGlideSnapsAndReports()
        {
            GameObject obj = Scene.NewRect("Strip", 100f, 300f);
            DragRectClass dragRect = Scene.NewRect("TouchArea", 100f, 300f).AddComponent<DragRectClass>();
            dragRect.m_DragDirection = DragRectClass.DragDirection.Verticle;
            dragRect.m_ContentObj = obj;
            NewStrip(obj, Scene.NewPrefab(), Scene.NewItems(4), 0, NonLoopDragContentsClass.ItemDirection.Verticle);

            Scene.Drag(dragRect, new Vector2(0f, 0f), new Vector2(0f, -150f), new Vector2(0f, -300f), new Vector2(0f, -450f));
            // The cards began at 0 to 300; a drag of 450 down moves them only 330, leaving item 3
            // 30 past the centre.
            Assert.Equal("0@-330 1@-230 2@-130 3@-30", Scene.Layout(obj, false));

            Scene.Release(dragRect, new Vector2(0f, -480f));
            Scene.RunFrames(120);
            Assert.Equal(3, m_Reported.Last());
            // The glide snaps back so item 3, the last, is at 0 and is reported.
            Assert.Equal("0@-300 1@-200 2@-100 3@0", Scene.Layout(obj, false));
        }

        [Fact]
        public void DragSlowsNearTheFirstCardAndStopsAt30Percent()
        {
            GameObject obj = Scene.NewRect("Strip", 300f, 100f);
            NonLoopDragContentsClass strip = NewStrip(obj, Scene.NewPrefab(), Scene.NewItems(4), 0);

            strip.DragBegin(null);
            strip.Drag(new Vector3(15f, 0f, 0f));
            strip.Drag(new Vector3(10f, 0f, 0f));
            // With item 0 already at the first bound, 25 units of drag move the strip only 17.5.
            Assert.Equal("0@17.5 1@117.5 2@217.5 3@317.5", Scene.Layout(obj, true));
            strip.Drag(new Vector3(100f, 0f, 0f));
            // A further 100 would pass 30, but the strip stops at 30.
            Assert.Equal("0@30 1@130 2@230 3@330", Scene.Layout(obj, true));
            // Dragged back from the bound, the strip follows at full speed.
            strip.Drag(new Vector3(-10f, 0f, 0f));
            Assert.Equal("0@20 1@120 2@220 3@320", Scene.Layout(obj, true));
        }

        [Fact]
        public void StepsMoveOneCardAlongTheCurve()
        {
            GameObject obj = Scene.NewRect("Strip", 300f, 100f);
            NonLoopDragContentsClass strip = NewStrip(obj, Scene.NewPrefab(), Scene.NewItems(4), 1);

            strip.MoveForward();
            Scene.RunFrames(15);
            // After 15 frames, a quarter second, item 2 is halfway from 100 to 0 along the linear
            // curve.
            Assert.Equal(50f, Scene.Cards(obj)[2].m_Offset.x, 1f);
            Scene.RunFrames(30);
            Assert.Equal("0@-200 1@-100 2@0 3@100", Scene.Layout(obj, true));
            Assert.Equal(2, m_Reported.Last());

            // MoveBackward2 starts a step and answers true; MoveForward2, asked during it, answers
            // false, and only the step back is seen.
            Assert.True(strip.MoveBackward2());
            Assert.False(strip.MoveForward2());
            Scene.RunFrames(40);
            Assert.Equal("0@-100 1@0 2@100 3@200", Scene.Layout(obj, true));
            Assert.Equal(1, m_Reported.Last());

            // A rebuild during a step ends the step, which then moves nothing and reports nothing.
            strip.MoveForward();
            Scene.RunFrames(5);
            // Rebuilt at focus 3 mid-step, the strip ends with item 3 at 0.
            strip.FinishAddSubContent(3);
            Scene.RunFrames(40);
            Assert.Equal("0@-300 1@-200 2@-100 3@0", Scene.Layout(obj, true));
            Assert.Equal(3, m_Reported.Last());
        }

        [Fact]
        public void StepsDoNothingAtTheEnds()
        {
            GameObject first = Scene.NewRect("Strip", 300f, 100f);
            NonLoopDragContentsClass atFirst = NewStrip(first, Scene.NewPrefab(), Scene.NewItems(4), 0);
            GameObject last = Scene.NewRect("Strip", 300f, 100f);
            NonLoopDragContentsClass atLast = NewStrip(last, Scene.NewPrefab(), Scene.NewItems(4), 3);

            // At focus 0 a step back, and at focus 3 a step forward, leave the layout as filled,
            // and MoveBackward2 and MoveForward2 answer false.
            atFirst.MoveBackward();
            atLast.MoveForward();
            Assert.False(atFirst.MoveBackward2());
            Assert.False(atLast.MoveForward2());
            Scene.RunFrames(40);
            Assert.Equal("0@0 1@100 2@200 3@300", Scene.Layout(first, true));
            Assert.Equal("0@-300 1@-200 2@-100 3@0", Scene.Layout(last, true));
        }

        [Fact]
        public void AFailedFillLeavesNoCardsAndNoFocus()
        {
            GameObject noInterface = Scene.NewRect("Strip", 300f, 100f);
            NewStrip(noInterface, new GameObject("Plain"), Scene.NewItems(4), 0);
            GameObject refused = Scene.NewRect("Strip", 300f, 100f);
            // The first item is a TestItem, yet the second, a plain ScriptableObject, is enough to
            // leave no cards at all.
            NewStrip(refused, Scene.NewPrefab(), new List<ScriptableObject> { new TestItem(), new ScriptableObject() }, 0);

            Assert.Empty(Scene.Cards(noInterface));
            Assert.Empty(Scene.Cards(refused));
            Assert.Empty(m_Reported);
        }

        [Fact]
        public void TheFocusIsClampedIntoRange()
        {
            // Focus 9 is clamped to 3, the last of four items, and -2 to 0, as the reported list
            // shows.
            NewStrip(Scene.NewRect("Strip", 300f, 100f), Scene.NewPrefab(), Scene.NewItems(4), 9);
            NewStrip(Scene.NewRect("Strip", 300f, 100f), Scene.NewPrefab(), Scene.NewItems(4), -2);

            Assert.Equal(new[] { 3, 0 }, m_Reported);
        }
    }
}
