/*
 * Shows a looping, wrap-around list of ScriptableObject items through a small pool of prefab
 * tiles, scrolling along one axis by dragging, by inertia, or by timed steps. Items are queued
 * with AddSubContent, then InitContent builds the pool and one axis offset per item, spaced
 * m_ContentDistance apart. m_DragOffset is the shared scroll position: Drag adds to it, Update
 * drives it after DragEnd until it snaps to an item, and MoveForward or MoveBackward animate it in
 * a coroutine. After every change RefreshContent wraps the offset, works out which items are in
 * view, reuses or rebinds tiles for them and places them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CustomUI
{
    public class LoopDragContentsClass : MonoBehaviour, IDragContentInterf
    {
        /// <summary>
        /// Pooled tile components, one per instantiated child; index i here matches
        /// m_ObjMapping[i].
        /// </summary>
        List<ISubDragContentInterf> m_Contents = new List<ISubDragContentInterf>();
        /// <summary>
        /// Each item's position on the axis at zero scroll: item i sits at i * m_ContentDistance.
        /// </summary>
        List<Vector3> m_ItemOffset = new List<Vector3>();
        /// <summary>
        /// The data items in display order; indices into this list are the core indices used for
        /// binding and focus.
        /// </summary>
        List<ScriptableObject> m_CoreObject = new List<ScriptableObject>();

        System.Action<int> m_FocusAction = null;

        
        /// <summary>
        /// Binding record for one pooled tile: the core item it currently shows (-1 for none), and
        /// whether it was claimed in the current PrepairItems pass.
        /// </summary>
        internal class SubDragContentStat
        {
            internal int m_BindingCoreIndex;
            internal bool m_bUsed;

            internal SubDragContentStat()
            {
                m_BindingCoreIndex = -1;
                m_bUsed = false;
            }
        }
        List<SubDragContentStat> m_ObjMapping = new List<SubDragContentStat>();
        /// <summary>
        /// Per view slot, the core index RefreshContent asks for, or -1; one entry per pooled tile.
        /// </summary>
        List<int> m_RequestID = new List<int>();

        /// <summary>
        /// Per view slot, the pool index PrepairItems gave it, or -1 when no tile was available.
        /// </summary>
        List<int> m_ReturnItemIndex = new List<int>();

        /// <summary>
        /// Per view slot, the axis position handed to its tile.
        /// </summary>
        List<float> m_DisplayPos = new List<float>();

        
        public float m_AutoMoveTime = 0.5f;
        public float m_ContentDistance = 100f;
        public GameObject m_DisplayPrefab;

        public AnimationCurve m_AutoMoveCurve;
        
        /// <summary>
        /// Scroll position; only the item-axis component is used. Resting on item i, it equals
        /// minus that item's offset.
        /// </summary>
        Vector3 m_DragOffset = Vector3.zero;
        Vector3 m_DragVelocity = Vector3.zero;
        public float m_MaxDragEndVelocity = 500f;
        /// <summary>
        /// m_MaxVelocity clamps free motion, m_MaxDragEndVelocity clamps the release speed,
        /// m_Attractive scales the pull toward the nearest item, and m_AttractiveVelLimit is the
        /// speed below which snapping may happen.
        /// </summary>
        public float m_MaxVelocity = 800f;
        public float m_Attractive = 5000f; //Power
        public float m_AttractiveVelLimit = 300f;

        public enum ItemDirection
        {
            Horizon = 0,
            Verticle,
        }
        /// <summary>
        /// Fixed position of every tile on the cross axis.
        /// </summary>
        public float m_CenterOffset;
        public ItemDirection m_ItemDirection;

        /// <summary>
        /// -1 until a focus is set by InitContent, a snap or a finished step.
        /// </summary>
        int m_FocusIndex = -1;

        enum MoveState
        {
            Static = 0,
            FreeMoving,
            Dragging,
            AutoMoving,
        }

        /// <summary>
        /// Static is idle, Dragging runs from DragBegin to DragEnd, FreeMoving is inertia driven by
        /// Update, and AutoMoving is a running MoveItemCoroutine during which drags are refused.
        /// </summary>
        MoveState m_MovingState = MoveState.Static;


        void Start()
        {

        }

        void Update()
        {
            if (m_CoreObject.Count < 1 || m_Contents.Count < 1)
            {
                return;
            }
            if (MoveState.FreeMoving == m_MovingState)
            {
                // UpdateFreedomOffset returns false once it snaps onto an item, which ends free
                // motion.
                m_MovingState = UpdateFreedomOffset() ? MoveState.FreeMoving : MoveState.Static;
                RefreshContent();
            }
        }

        /// <summary>
        /// Loop length, item count times spacing, used to wrap the offset.
        /// </summary>
        float m_TotalItemLength = 0f;
        /// <summary>
        /// Rect extent along the item axis, written by GetDisplayItemNumber and read by
        /// RefreshContent.
        /// </summary>
        float m_DisplaySize = 0f;

        #region Interface
        public void SetFocusAction(System.Action<int> action)
        {
            m_FocusAction = action;
        }

        public void ClearSubContent()
        {
            if(null != m_FocusAction)
            {
                // The listener hears -1 before any data is cleared.
                m_FocusAction(-1);
            }
            m_DisplayPos.Clear();
            m_Contents.Clear();
            m_ItemOffset.Clear();
            m_CoreObject.Clear();
            
            m_ObjMapping.Clear();
            m_RequestID.Clear();
            m_ReturnItemIndex.Clear();

            m_TotalItemLength = 0f;

            // Children are collected first and destroyed afterwards; Destroy takes effect at the
            // end of the frame.
            List<GameObject> removelist = new List<GameObject>();
            foreach (var item in transform)
            {
                removelist.Add(((Transform)item).gameObject);
            }
            for (int i = 0; i < removelist.Count; i++)
            {
                Destroy(removelist[i]);
            }
            removelist.Clear();

            m_FocusIndex = -1;

            // A step still running would go on moving the offset and set its old focus.
            StopAllCoroutines();
            m_MovingState = MoveState.Static;
            SetDragVelocity(Vector3.zero);
            m_DragOffset = Vector3.zero;
        }

        public bool AddSubContent(ScriptableObject obj, bool bFinish)
        {
            m_CoreObject.Add(obj);
            
            // With bFinish set the pool is rebuilt focused on item 0; otherwise the item only
            // waits for FinishAddSubContent. The result is true every time.
            if(bFinish)
            {
                InitContent(0);
                RefreshContent();
            }
            
            return true;
        }

        public void FinishAddSubContent(int focusitem)
        {
            // InitContent clamps focusitem into the item range.
            InitContent(focusitem);
            RefreshContent();
        }

        public void MoveForward()
        {
            if(m_Contents.Count < 1)
            {
                return;
            }
            // Keeps a step at least 0.1 seconds long, since the coroutine divides elapsed time by
            // it.
            if(m_AutoMoveTime < 0.1f)
            {
                m_AutoMoveTime = 0.1f;
            }
            // Steps start only from rest; during a drag, inertia or another step the call does
            // nothing. An index past the last item is wrapped by the coroutine.
            if(MoveState.Static == m_MovingState)
            {
                StartCoroutine(MoveItemCoroutine(m_FocusIndex + 1));
            }
        }

        public void MoveBackward()
        {
            if (m_Contents.Count < 1)
            {
                return;
            }
            if (m_AutoMoveTime < 0.1f)
            {
                m_AutoMoveTime = 0.1f;
            }
            if (MoveState.Static == m_MovingState)
            {
                StartCoroutine(MoveItemCoroutine(m_FocusIndex - 1));
            }
        }

        public void Drag(Vector3 delta)
        {
            if(MoveState.Dragging == m_MovingState)
            {
                ProcessDrag(delta);
                
                RefreshContent();
            }
        }

        public void DragBegin(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // A drag that begins during a step is refused, so Drag and DragEnd stay inert until
            // the next DragBegin.
            if(MoveState.AutoMoving != m_MovingState)
            {
                m_MovingState = MoveState.Dragging;
            }
        }

        public void DragEnd(Vector3 vel)
        {
            // Inertia starts only if a drag was really under way; the release speed is clamped by
            // SetDragVelocity.
            if (MoveState.Dragging == m_MovingState)
            {
                m_MovingState = MoveState.FreeMoving;
                SetDragVelocity(vel);
            }
        }
        #endregion

        #region Inner
        /// <summary>
        /// Pool size is the view extent in spacings plus two, so partly visible items at both edges
        /// still get a tile; e.g. width 450 at spacing 100 gives ceil(4.5) + 2 = 7 tiles.
        /// </summary>
        int GetDisplayItemNumber()
        {
            Rect rect = GetComponent<RectTransform>().rect;
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                m_DisplaySize = rect.width;
                return Mathf.CeilToInt(rect.width / m_ContentDistance) + 2;
            }
            m_DisplaySize = rect.height;
            return Mathf.CeilToInt(rect.height / m_ContentDistance) + 2;
        }

        void RefreshContent()
        {
            if (m_Contents.Count < 1)
            {
                return;
            }

            // Wrapping first keeps the nearest-item search within one loop of offsets.
            WrapOffset(ref m_DragOffset);

            int nearestItemIndex = 0;
            float nearestItemDistance = GetNearestItemDistance(ref nearestItemIndex);
            
            // Half the view plus half a spacing: an item whose centre is closer than this to the
            // middle is at least partly visible.
            float halflen = 0.5f * m_DisplaySize + 0.5f * m_ContentDistance;

            // All requests are reset, so slots left unfilled below stay -1.
            for (int i = 0; i < m_RequestID.Count; ++i)
            {
                m_RequestID[i] = -1;
            }

            // Example: view 450, spacing 100, halflen 275 and nearest distance 30 give next =
            // floor(305 / 100) = 3 items before it and tail = floor(245 / 100) = 2 after it; pos
            // starts at 30 - 300 = -270, and six slots from -270 to 230 are filled.
            int next = Mathf.FloorToInt((nearestItemDistance + halflen) / m_ContentDistance);
            int tail = Mathf.FloorToInt((halflen - nearestItemDistance) / m_ContentDistance);
            
            float pos = nearestItemDistance - next * m_ContentDistance;

            // Starts next items before the nearest and wraps below zero; nearest 1 with next 3
            // among 5 items gives -2, then 3.
            int id = nearestItemIndex - next;
            while (id < 0)
            {
                id += m_CoreObject.Count;
            }
            for (int i = 0; i < next + tail + 1; ++i)
            {
                m_DisplayPos[i] = pos;
                m_RequestID[i] = id;

                pos += m_ContentDistance;
                // The index runs from the last item back to 0, which makes the list loop.
                id = (id >= m_CoreObject.Count - 1) ? 0 : id + 1;
            }
            // PrepairItems binds slots to tiles; slots left at -1 are skipped when placing.
            PrepairItems();
            for (int i = 0; i < next + tail + 1; ++i)
            {
                if(m_ReturnItemIndex[i] >= 0)
                {
                    // The second value is the slot position in spacings, e.g. -270 at spacing 100
                    // gives -2.7.
                    m_Contents[m_ReturnItemIndex[i]].SetOffset(GetPos(m_DisplayPos[i]), GetDistanceValue(m_DisplayPos[i]));
                }
            }
        }
        
        /// <summary>
        /// Destroys the old pool, builds a new one sized to the rect, computes the item offsets and
        /// rests on the clamped focus item.
        /// </summary>
        void InitContent(int focusindex)
        {
            m_TotalItemLength = 0f;
            m_DisplayPos.Clear();
            m_ItemOffset.Clear();
            // A step still running is stopped, and the tiles of an earlier build destroyed,
            // before the new pool is made.
            StopAllCoroutines();
            for (int i = 0; i < m_Contents.Count; ++i)
            {
                Destroy(((Component)m_Contents[i]).gameObject);
            }
            m_Contents.Clear();

            m_ObjMapping.Clear();
            m_RequestID.Clear();
            m_ReturnItemIndex.Clear();

            if (m_CoreObject.Count < 1)
            {
                return;
            }

            // Example: focusindex 9 with 4 items becomes 3, and -2 becomes 0.
            focusindex = (focusindex < 0) ? 0 : ((focusindex > m_CoreObject.Count - 1) ? m_CoreObject.Count - 1 : focusindex);
            
            bool suc = true;
            int count = GetDisplayItemNumber();
            for (int i = 0; i < count; ++i )
            {
                GameObject handle = Instantiate(m_DisplayPrefab);
                ISubDragContentInterf inter = handle.GetComponent<ISubDragContentInterf>();
                if(null == inter)
                {
                    Destroy(handle);
                    suc = false;
                    break;
                }

                handle.transform.SetParent(transform);
                handle.transform.localScale = Vector3.one;
                m_Contents.Add(inter);

                // Only the first tile is bound at once, to the focus item; the rest start unbound
                // and get items on the first refresh.
                if (0 == i)
                {
                    // If the prefab refuses the item, building stops and counts as a failure.
                    if (!inter.RefreshRefrence(m_CoreObject[focusindex]))
                    {
                        suc = false;
                        break;
                    }
                    m_ObjMapping.Add(new SubDragContentStat());
                    m_ObjMapping[i].m_BindingCoreIndex = focusindex;
                }
                else
                {
                    m_ObjMapping.Add(new SubDragContentStat());
                }
                
                m_DisplayPos.Add(0f);
                m_RequestID.Add(-1);
                m_ReturnItemIndex.Add(-1);
            }

            if(!suc)
            {
                // After a failure the pool and every child of this transform are removed, and
                // m_ItemOffset stays empty.
                m_Contents.Clear();
                m_ObjMapping.Clear();
                m_RequestID.Clear();
                m_ReturnItemIndex.Clear();


                List<GameObject> removelist = new List<GameObject>();
                foreach (var item in transform)
                {
                    removelist.Add(((Transform)item).gameObject);
                }
                for (int i = 0; i < removelist.Count; i++)
                {
                    Destroy(removelist[i]);
                }
            }

            // Example: 5 items at spacing 100 give a loop of 500.
            m_TotalItemLength = m_CoreObject.Count * m_ContentDistance;

            float tempoffset = 0f;
            for (int i = 0; suc && i < m_CoreObject.Count; ++i )
            {
                // Offsets are built per core item, not per pooled tile, and only when the pool was
                // built.
                m_ItemOffset.Add(GetPos(tempoffset));
                tempoffset += m_ContentDistance;
            }

            SetDragVelocity(Vector3.zero);

            // Also tells m_FocusAction the focused index.
            SetOffsetToItem(focusindex);

            m_MovingState = MoveState.Static;
        }

        /// <summary>
        /// Maps an axis position to a local position, with m_CenterOffset on the cross axis.
        /// </summary>
        Vector3 GetPos(float offset)
        {
            if(ItemDirection.Horizon == m_ItemDirection)
            {
                return new Vector3(offset, m_CenterOffset, 0);
            }
            else
            {
                return new Vector3(m_CenterOffset, offset, 0);
            }
        }

        float GetDistanceValue(float offset)
        {
            // Position in spacings; 250 at spacing 100 gives 2.5.
            return offset / m_ContentDistance;
        }

        void SetDragVelocity(Vector3 vel)
        {
            // With no pool the stored velocity is left unchanged.
            if (m_Contents.Count < 1)
            {
                return;
            }
            
            // Only the item-axis component is kept, clamped to plus or minus m_MaxDragEndVelocity.
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                m_DragVelocity.x = Mathf.Clamp(vel.x, -m_MaxDragEndVelocity, m_MaxDragEndVelocity);
                m_DragVelocity.y = m_DragVelocity.z = 0f;
            }
            else
            {
                m_DragVelocity.x = 0f;
                m_DragVelocity.y = Mathf.Clamp(vel.y, -m_MaxDragEndVelocity, m_MaxDragEndVelocity);
                m_DragVelocity.z = 0f;
            }
        }

        void SetOffsetToItem(int index)
        {
            // Indices outside the items are silently ignored and leave focus and offset unchanged.
            if (index < 0 || index >= m_ItemOffset.Count)
            {
                return;
            }

            m_FocusIndex = index;

            if (ItemDirection.Horizon == m_ItemDirection)
            {
                // Negated so the item lands at distance 0 from the centre; item 3 at spacing 100
                // gives -300.
                m_DragOffset.x = -m_ItemOffset[index].x;
            }
            else
            {
                m_DragOffset.y = -m_ItemOffset[index].y;
            }

            if(null != m_FocusAction)
            {
                m_FocusAction(m_FocusIndex);
            }
        }

        /// <summary>
        /// Keeps the axis offset in (-m_TotalItemLength + half a spacing, half a spacing]. With 5
        /// items at spacing 100 the range is (-450, 50]: 120 becomes -380 and -480 becomes 20.
        /// </summary>
        void WrapOffset( ref Vector3 offset )
        {
            float halflen = 0.5f * m_ContentDistance;
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                while (offset.x > halflen)
                {
                    offset.x -= m_TotalItemLength;
                }
                while (offset.x <= -m_TotalItemLength + halflen)
                {
                    offset.x += m_TotalItemLength;
                }
            }
            else
            {
                while (offset.y > halflen)
                {
                    offset.y -= m_TotalItemLength;
                }
                while (offset.y <= -m_TotalItemLength + halflen)
                {
                    offset.y += m_TotalItemLength;
                }
            }

        }

        /// <summary>
        /// Snap radius is 55% of the distance the current speed covers in this frame; 200 units per
        /// second at deltaTime 0.02 gives 2.2.
        /// </summary>
        float GetAttractLimitDistance(Vector3 vel)
        {
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                return Mathf.Abs(vel.x * Time.deltaTime * 0.55f);
            }
            else
            {
                return Mathf.Abs(vel.y * Time.deltaTime * 0.55f);
            }
        }

        /// <summary>
        /// Returns the signed offset-plus-item distance of smallest size and sets index to that
        /// item; a tie keeps the earlier item. With no items index stays -1 and 1000000 is
        /// returned.
        /// </summary>
        float GetNearestItemDistance(ref int index)
        {
            float mindistance = 1000000f;
            index = -1;
            float tempdistance = 0;
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                for (int i = 0; i < m_ItemOffset.Count; ++i )
                {
                    tempdistance = m_DragOffset.x + m_ItemOffset[i].x;
                    if (Mathf.Abs(tempdistance) < Mathf.Abs(mindistance))
                    {
                        mindistance = tempdistance;
                        index = i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_ItemOffset.Count; ++i)
                {
                    tempdistance = m_DragOffset.y + m_ItemOffset[i].y;
                    if (Mathf.Abs(tempdistance) < Mathf.Abs(mindistance))
                    {
                        mindistance = tempdistance;
                        index = i;
                    }
                }
            }
            return mindistance;
        }

        /// <summary>
        /// Adds the pull to the item-axis component and zeroes the others.
        /// </summary>
        void CombineAttractive(ref Vector3 vel, float attractive)
        {
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                vel.x += attractive;
                vel.y = 0f;
                vel.z = 0f;
            }
            else
            {
                vel.x = 0f;
                vel.y += attractive;
                vel.z = 0f;
            }
        }

        void ClampVel(ref Vector3 vel)
        {
            if (ItemDirection.Horizon == m_ItemDirection)
            {
                vel.x = Mathf.Clamp(vel.x, -m_MaxVelocity, m_MaxVelocity);
                vel.y = 0f;
                vel.z = 0f;
            }
            else
            {
                vel.x = 0f;
                vel.y = Mathf.Clamp(vel.y, -m_MaxVelocity, m_MaxVelocity);
                vel.z = 0f;
            }
        }

        /// <summary>
        /// One frame of inertia; returns true while motion goes on and false once it snaps or no
        /// pool exists.
        /// </summary>
        bool UpdateFreedomOffset()
        {
            if (m_Contents.Count < 1)
            {
                return false;
            }
            float deltatime = Time.deltaTime;
            // On an almost zero frame, as when paused, nothing moves but the state stays
            // FreeMoving.
            if (deltatime < 0.0002f)
            {
                return true;
            }
            

            int index = -1;
            float distance = GetNearestItemDistance(ref index);
            // Snapping needs both closeness and low speed; then focus is set, reported, and
            // velocity cleared.
            if (Mathf.Abs(distance) < GetAttractLimitDistance(m_DragVelocity)
                && Mathf.Abs(m_DragVelocity.x) + Mathf.Abs(m_DragVelocity.y) < m_AttractiveVelLimit)
            {
                SetOffsetToItem(index);
                m_DragVelocity = Vector3.zero;
                return false;
            }

            // The pull grows with distance in half-spacings and never falls below 0.3 in size: a
            // distance of 25 at spacing 100 gives 0.5, then 0.65, and velocity changes by -0.65 *
            // deltatime * m_Attractive, toward the item.
            distance /= m_ContentDistance;
            distance *= 2f;
            distance = distance > 0 ? distance * 0.7f + 0.3f : distance * 0.7f - 0.3f; 
            CombineAttractive(ref m_DragVelocity, -distance * deltatime * m_Attractive);
            // Damping is a fixed 0.9 per frame, whatever the frame time.
            m_DragVelocity *= 0.9f;
            ClampVel(ref m_DragVelocity);
            m_DragOffset += m_DragVelocity * deltatime;
            return true;
        }

        void ProcessDrag(Vector3 delta)
        {
            if (m_Contents.Count < 1)
            {
                return;
            }
            m_DragOffset += delta;
        }


        /// <summary>
        /// Out-of-range indices wrap and shift the target by one loop, so stepping past an end
        /// keeps going the same way. With 5 items at spacing 100 and focus 4 (offset -400), index 5
        /// becomes 0 with target -500; the offset moves from -400 to -500, and RefreshContent wraps
        /// -500 to 0.
        /// </summary>
        IEnumerator MoveItemCoroutine(int index)
        {
            m_MovingState = MoveState.AutoMoving;
            Vector3 beginpos = m_DragOffset;
            Vector3 destpos = Vector3.zero;
            float dis = 0f;
            while (index>=m_CoreObject.Count)
            {
                index -= m_CoreObject.Count;
                dis -= m_TotalItemLength;
            }
            while(index < 0)
            {
                index += m_CoreObject.Count;
                dis += m_TotalItemLength;
            }

            if(ItemDirection.Horizon == m_ItemDirection)
            {
                destpos.x = -m_ItemOffset[index].x + dis;
            }
            else
            {
                destpos.y = -m_ItemOffset[index].y + dis;
            }
            float percent = 0f;
            float starttime = Time.time;
            float endtime = Time.time + m_AutoMoveTime;
            // Elapsed time divided by m_AutoMoveTime is shaped by m_AutoMoveCurve and used as the
            // Lerp factor, which Vector3.Lerp clamps to 0..1.
            while(Time.time < endtime)
            {
                percent = (Time.time - starttime) / m_AutoMoveTime;
                percent = m_AutoMoveCurve.Evaluate(percent);
                m_DragOffset = Vector3.Lerp(beginpos, destpos, percent);

                RefreshContent();
                yield return null;
            }
            // The last frame sets the exact target, whatever the curve gave.
            m_DragOffset = destpos;
            RefreshContent();
            // The focus is set and reported to m_FocusAction as a snap does.
            SetOffsetToItem(index);
            SetDragVelocity(Vector3.zero);
            m_MovingState = MoveState.Static;
        }

        /// <summary>
        /// Binds each view slot to a pooled tile in three passes: first slots keep a tile already
        /// showing their item or take an unbound one, then remaining slots take any unclaimed tile,
        /// then unclaimed tiles are hidden. Running the matching pass first stops tiles that
        /// already show the right item from being rebound.
        /// </summary>
        void PrepairItems()
        {
            int contentIndex;
            for (int i = 0; i < m_ObjMapping.Count; ++i )
            {
                m_ObjMapping[i].m_bUsed = false;
            }
            for (int i = 0; i < m_RequestID.Count; ++i)
            {
                m_ReturnItemIndex[i] = -1;
                if (m_RequestID[i] >= 0)
                {
                    contentIndex = TryGetItem(m_RequestID[i]);
                    if(contentIndex >= 0)
                    {
                        m_ReturnItemIndex[i] = contentIndex;
                    }
                }
            }
            for (int i = 0; i < m_RequestID.Count; ++i)
            {
                if(m_RequestID[i] >= 0)
                {
                    if(m_ReturnItemIndex[i] < 0)
                    {
                        m_ReturnItemIndex[i] = ReplaceItem(m_RequestID[i]);
                    }
                }
            }
            for (int i = 0; i < m_ObjMapping.Count; ++i )
            {
                if (!m_ObjMapping[i].m_bUsed)
                {
                    m_Contents[i].SetVisable(false);
                }
                else
                {
                    m_Contents[i].SetVisable(true);
                }
            }
        }

        /// <summary>
        /// Prefers an unclaimed tile already bound to coreIndex, else the first unbound tile, which
        /// it binds; returns -1 if neither exists.
        /// </summary>
        int TryGetItem(int coreIndex)
        {
            int first_empty_index = -1;

            for (int i = 0; i < m_ObjMapping.Count;++i )
            {
                if(m_ObjMapping[i].m_BindingCoreIndex == coreIndex)
                {
                    if(!m_ObjMapping[i].m_bUsed)
                    {
                        m_ObjMapping[i].m_bUsed = true;
                        return i;
                    }
                }
                else if(m_ObjMapping[i].m_BindingCoreIndex == -1)
                {
                    if(first_empty_index < 0)
                    {
                        first_empty_index = i;
                    }
                }
            }

            if(first_empty_index >= 0)
            {
                m_Contents[first_empty_index].RefreshRefrence(m_CoreObject[coreIndex]);
                m_ObjMapping[first_empty_index].m_bUsed = true;
                m_ObjMapping[first_empty_index].m_BindingCoreIndex = coreIndex;
                return first_empty_index;
            }
            return -1;
        }

        /// <summary>
        /// Takes the first unclaimed tile whatever it shows and rebinds it to coreIndex; returns -1
        /// when every tile is claimed.
        /// </summary>
        int ReplaceItem(int coreIndex)
        {
            for (int i = 0; i < m_ObjMapping.Count;++i )
            {
                if(!m_ObjMapping[i].m_bUsed)
                {
                    m_Contents[i].RefreshRefrence(m_CoreObject[coreIndex]);
                    m_ObjMapping[i].m_bUsed = true;
                    m_ObjMapping[i].m_BindingCoreIndex = coreIndex;
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
