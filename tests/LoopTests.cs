/*
 * Checks LoopDragContentsClass as a wrapping carousel, driven by steps, pointer drags and direct
 * DragBegin calls. NewLoop builds each one: a frame runs its Awake and Start, the focus action is
 * set to append to m_Reported, then items are added and the fill finishes at a focus. Layout
 * strings pin which item sits at which offset, with the Engine advanced frame by frame for glides
 * and steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CustomUI.Tests
{
    public class LoopTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with an empty list.
        /// </summary>
        List<int> m_Reported = new List<int>();

        LoopDragContentsClass NewLoop(GameObject obj, GameObject prefab, List<ScriptableObject> items, int focus,
            LoopDragContentsClass.ItemDirection direction = LoopDragContentsClass.ItemDirection.Horizon)
        {
            LoopDragContentsClass loop = obj.AddComponent<LoopDragContentsClass>();
            loop.m_DisplayPrefab = prefab;
            loop.m_AutoMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            loop.m_ItemDirection = direction;
            Engine.RunFrame(Scene.m_FrameTime);
            loop.SetFocusAction(m_Reported.Add);
            foreach (ScriptableObject item in items)
            {
                loop.AddSubContent(item, false);
            }
            loop.FinishAddSubContent(focus);
            return loop;
        }

        /// <summary>
        /// A pool can hold several cards for one item, so only a visible one is taken.
        /// </summary>
        static TestCard VisableCard(GameObject obj, int item)
        {
            return Scene.Cards(obj).First(card => item == card.m_Item.m_Index && card.m_Visable);
        }

        [Fact]
        public void FillingBindsThePoolAroundTheFocusAndClearingEmptiesIt()
        {
            GameObject obj = Scene.NewRect("Carousel", 450f, 100f);
            LoopDragContentsClass loop = NewLoop(obj, Scene.NewPrefab(), Scene.NewItems(10), 0);

            // Seven cards are pooled for the 450-wide view, and five are shown 100 apart around
            // item 0, with items 8 and 9 wrapped in on the left.
            Assert.Equal(7, Scene.Cards(obj).Count);
            Assert.Equal(new[] { 0 }, m_Reported);
            Assert.Equal("8@-200 9@-100 0@0 1@100 2@200", Scene.Layout(obj, true));

            // Built again without clearing: the old tiles are destroyed, not left behind.
            loop.FinishAddSubContent(1);
            Assert.Equal(7, Scene.Cards(obj).Count);

            loop.ClearSubContent();
            Assert.Equal(-1, m_Reported.Last());
            Assert.Empty(Scene.Cards(obj));
        }

        [Fact]
        public void DragWrapsThenTheGlideSnapsAndReports()
        {
            GameObject obj = Scene.NewRect("Carousel", 450f, 100f);
            DragRectClass dragRect = obj.AddComponent<DragRectClass>();
            NewLoop(obj, Scene.NewPrefab(), Scene.NewItems(10), 0);

            Scene.Drag(dragRect, new Vector2(0f, 0f), new Vector2(80f, 0f), new Vector2(160f, 0f));
            // Dragging 160 right shifts every card by 160: item 8 goes from -200 to -40, and items
            // 6 and 7 wrap in on the left.
            Assert.Equal("6@-240 7@-140 8@-40 9@60 0@160 1@260", Scene.Layout(obj, true));

            // Released at 1200 units a second, clamped to 500: the first glide frame moves 8.6.
            Scene.Release(dragRect, new Vector2(180f, 0f));
            // Item 8 was at -40 after the drag, so -31.4 is that first frame's 8.6.
            Assert.Equal(-31.4f, VisableCard(obj, 8).m_Offset.x, 0.5f);

            Scene.RunFrames(120);
            Assert.Equal(8, m_Reported.Last());
            Assert.Equal("6@-200 7@-100 8@0 9@100 0@200", Scene.Layout(obj, true));
        }

        [Fact]
        public void StepsCrossTheSeamAlongTheCurveInBothDirections()
        {
            GameObject obj = Scene.NewRect("Carousel", 450f, 100f);
            LoopDragContentsClass loop = NewLoop(obj, Scene.NewPrefab(), Scene.NewItems(10), 0);
            // Raised to 0.1 s, so two frames are a third of a step.
            loop.m_AutoMoveTime = 0f;

            loop.MoveBackward();
            Scene.RunFrames(2);
            // Two frames are 2/60 of a 0.1 s step, a third, so item 9 has gone from -100 a third
            // of the way to 0.
            Assert.Equal(-66.7f, VisableCard(obj, 9).m_Offset.x, 1f);
            Scene.RunFrames(10);
            Assert.Equal("7@-200 8@-100 9@0 0@100 1@200", Scene.Layout(obj, true));
            Assert.Equal(9, m_Reported.Last());

            loop.MoveForward();
            Scene.RunFrames(2);
            // Item 0 likewise goes a third of the way from 100 back towards 0, to 66.7.
            Assert.Equal(66.7f, VisableCard(obj, 0).m_Offset.x, 1f);
            Scene.RunFrames(10);
            Assert.Equal("8@-200 9@-100 0@0 1@100 2@200", Scene.Layout(obj, true));
            Assert.Equal(0, m_Reported.Last());

            // A rebuild during a step ends the step, which then moves nothing and reports nothing.
            loop.MoveForward();
            Scene.RunFrames(2);
            loop.FinishAddSubContent(5);
            Scene.RunFrames(10);
            // The layout is centred on item 5 from the rebuild, not shifted by the ended step.
            Assert.Equal("3@-200 4@-100 5@0 6@100 7@200", Scene.Layout(obj, true));
            Assert.Equal(5, m_Reported.Last());
        }

        [Fact]
        public void ItemsPastThePoolAreFocusedAndSnappedTo()
        {
            GameObject obj = Scene.NewRect("Carousel", 450f, 100f);
            DragRectClass dragRect = obj.AddComponent<DragRectClass>();
            NewLoop(obj, Scene.NewPrefab(), Scene.NewItems(10), 8);
            Assert.Equal(new[] { 8 }, m_Reported);
            // With the focus at 8, items 9 and 0 fill the right side across the seam.
            Assert.Equal("6@-200 7@-100 8@0 9@100 0@200", Scene.Layout(obj, true));

            // After a drag of 70 to the left, item 9 sits at 30 and item 8 at -70, and the glide
            // settles on 9.
            Scene.Drag(dragRect, new Vector2(0f, 0f), new Vector2(-70f, 0f));
            Scene.Release(dragRect, new Vector2(-70f, 0f));
            Scene.RunFrames(120);
            Assert.Equal(9, m_Reported.Last());
            Assert.Equal("7@-200 8@-100 9@0 0@100 1@200", Scene.Layout(obj, true));
        }

        [Fact]
        public void FewerItemsThanTilesWrapInAVerticalPoolAroundAClampedFocus()
        {
            GameObject obj = Scene.NewRect("Carousel", 100f, 450f);
            LoopDragContentsClass loop = NewLoop(obj, Scene.NewPrefab(), Scene.NewItems(3), 7,
                LoopDragContentsClass.ItemDirection.Verticle);

            Assert.Equal(7, Scene.Cards(obj).Count);
            // Focus 7 is clamped to 2, the last of three items, and the seven cards repeat items 0
            // to 2 around it.
            Assert.Equal(new[] { 2 }, m_Reported);
            Assert.Equal("0@-200 1@-100 2@0 0@100 1@200", Scene.Layout(obj, false));
            loop.MoveForward();
            // One step forward brings item 0, which followed 2, to the centre; the pool still
            // repeats the three items.
            Scene.RunFrames(40);
            Assert.Equal("1@-200 2@-100 0@0 1@100 2@200", Scene.Layout(obj, false));
        }

        [Fact]
        public void AStepIsIgnoredWhileAnotherRunsOrADragHolds()
        {
            GameObject obj = Scene.NewRect("Carousel", 450f, 100f);
            LoopDragContentsClass loop = NewLoop(obj, Scene.NewPrefab(), Scene.NewItems(10), 0);

            loop.MoveForward();
            Scene.RunFrames(1);
            // Issued one frame into the first step, this step is ignored: the layout shows a
            // single step, with item 1 at 0.
            loop.MoveForward();
            Scene.RunFrames(40);
            Assert.Equal("9@-200 0@-100 1@0 2@100 3@200", Scene.Layout(obj, true));

            // A drag that is begun and never ended holds the carousel, so the step back changes
            // nothing.
            loop.DragBegin(null);
            loop.MoveBackward();
            Scene.RunFrames(40);
            Assert.Equal("9@-200 0@-100 1@0 2@100 3@200", Scene.Layout(obj, true));
        }

        [Fact]
        public void AFailedFillLeavesNoTilesAndNoFocus()
        {
            GameObject noInterface = Scene.NewRect("Carousel", 450f, 100f);
            // This prefab has only a Transform and no ISubDragContentInterf.
            NewLoop(noInterface, new GameObject("Plain"), Scene.NewItems(10), 0);
            GameObject refused = Scene.NewRect("Carousel", 450f, 100f);
            // This item is a plain ScriptableObject, not a TestItem.
            NewLoop(refused, Scene.NewPrefab(), new List<ScriptableObject> { new ScriptableObject() }, 0);

            Assert.Empty(Scene.Cards(noInterface));
            Assert.Empty(Scene.Cards(refused));
            Assert.Empty(m_Reported);
        }
    }
}
