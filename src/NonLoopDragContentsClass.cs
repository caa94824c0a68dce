/*
 * Shows a row of cards along one axis, without wrapping, and lets the user drag, fling or step
 * through them. Each ScriptableObject given to AddSubContent gets its own instance of
 * m_DisplayPrefab, built by InitContent and laid out one card distance apart. All cards move
 * together by one shared offset, m_DragOffset, which RefreshContent passes to every card after
 * each move. Drag moves the offset directly; DragEnd hands a release velocity to Update, which
 * slows it, pulls the row toward the nearest card and snaps onto it. MoveForward and MoveBackward
 * ease the offset to a neighbouring card in a coroutine, and m_MovingState decides which of these
 * paths may act.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomUI
{
    public class NonLoopDragContentsClass:
            MonoBehaviour,
	    	IDragContentInterf
    {
	public enum ItemDirection
	{
	    Horizon,//水平方向
	    Verticle,
	}

	/// <summary>
	/// Only Dragging lets Drag and DragEnd act, only FreeMoving is advanced by Update, only Static
	/// lets a step begin, and AutoMoving blocks DragBegin.
	/// </summary>
	private enum MoveState
	{
	    Static = 0,
	    FreeMoving,
	    Dragging,
	    AutoMoving,
	}

	/// <summary>
	/// Called with the focused index on each snap or finished step, and with -1 when the cards are
	/// cleared.
	/// </summary>
	System.Action<int> m_FocusAction;//当某个选项卡被选中呼入的函数
    public GameObject m_DisplayPrefab;//Prefab,存储需要显示的选项卡
    public AnimationCurve m_AutoMoveCurve;//当自动滑动时使用的曲线
	/// <summary>
	/// Kept parallel to m_ItemOffset, so index i names the same card in both lists.
	/// </summary>
	private List<ISubDragContentInterf> m_Contents = new List<ISubDragContentInterf>();//每个选项卡显示实例的指针
	public float m_AutoMoveTime = 0.5f;//自动滑动到目标选项卡的时间
	public float m_ContentDistance = 100f;//每个选项卡的大小
	public float m_CenterOffset = 0f;//所有选项卡在禁止方向的偏移，例如水平方向会在y方向发生偏移
	/// <summary>
	/// With m_ContentDistance 100, the offsets along the axis are 0, 100, 200 and so on, and
	/// m_CenterOffset is the value on the other axis.
	/// </summary>
	private List<Vector3> m_ItemOffset = new List<Vector3>();//每个选项卡的偏移
	private List<ScriptableObject> m_CoreObject = new List<ScriptableObject>();//选项卡内容
	/// <summary>
	/// Card i is shown at m_DragOffset + m_ItemOffset[i], so focusing card i means setting this to
	/// minus that card's offset.
	/// </summary>
	private Vector3 m_DragOffset = Vector3.zero;//所有选项卡的再拖动情况下的偏移
	/// <summary>
	/// With 3 cards 100 apart this becomes -230 and the maximum becomes 30, so the row can
	/// overshoot each end by 0.3 of a card; the other axis stays 0 in both bounds, which keeps the
	/// offset on its axis.
	/// </summary>
	private Vector3 m_MinDragOffsetPos = Vector3.zero;//当前可以拖动的最近距离，当被固定时才会起作用
	private Vector3 m_MaxDragOffsetPos = Vector3.zero;//当前可以拖动的最远距离，同上
    /// <summary>
    /// Units per second, only along the item axis.
    /// </summary>
    private Vector3 m_DragVelocity = Vector3.zero;
	public float m_MaxDragEndVelocity = 500f;
    public float m_MaxVelocity = 800f;
    public float m_Attractive = 5000f;
	/// <summary>
	/// Compared with the sum of the absolute x and y speeds; below it a snap is allowed.
	/// </summary>
	public float m_AttractiveVelLimit = 300f;
	/// <summary>
	/// -1 while no card is focused.
	/// </summary>
	private int m_FocusIndex = -1;
	public ItemDirection m_ItemDirection;//选项卡水平方向还是垂直方向
	private MoveState m_MovingState = MoveState.Static;

	public void Drag(Vector3 delta)
	{
	    if(MoveState.Dragging == m_MovingState)
	    {
		ProcessDrag(delta);
		RefreshContent();
	    }
	}

	/// <summary>
	/// A step in progress cannot be interrupted, but a drag can take over free motion.
	/// </summary>
	public void DragBegin(PointerEventData eventData)
	{
	    if (MoveState.AutoMoving != m_MovingState)
	    {
		m_MovingState = MoveState.Dragging;
	    }
	}

	public void DragEnd(Vector3 vel)
	{
	    if(MoveState.Dragging == m_MovingState)
	    {
		m_MovingState = MoveState.FreeMoving;
		SetDragVelocity(vel);
	    }
	}

	public void SetFocusAction(System.Action<int> action)
	{
	    m_FocusAction = action;
	}

	//清空所有选项卡
	public void ClearSubContent()
	{
	    // Listeners are told that no card is focused before the cards are destroyed.
	    if (null != m_FocusAction)
	    {
		m_FocusAction(-1);
	    }
	    m_Contents.Clear();
	    m_CoreObject.Clear();
	    m_ItemOffset.Clear();
	    
	    List<GameObject> waitDel = new List<GameObject>();
	    // Children are gathered first and destroyed afterwards, so the transform hierarchy is not
	    // changed while it is being enumerated.
	    foreach (Transform child in transform)
	    {
		waitDel.Add(child.gameObject);
	    }
	    for(int i = 0; i < waitDel.Count; ++i)
	    {
		GameObject.Destroy(waitDel[i]);
	    }
	    waitDel.Clear();
	    m_FocusIndex = -1;
	    // A step still running would go on moving the offset and set its old focus.
	    StopAllCoroutines();
	    m_MovingState = MoveState.Static;
	    SetDragVelocity(Vector3.zero);
	    m_DragOffset = Vector3.zero;
	}

	//添加一个选项卡
	public bool AddSubContent(ScriptableObject obj, bool bFinish)
	{
	    // With bFinish set, every card is rebuilt from scratch and the first one is focused.
	    m_CoreObject.Add(obj);
	    if (bFinish)
	    {
		InitContent(0);
		RefreshContent();
	    }
	    return true;
	}

	//完成添加选项卡，初始化
	public void FinishAddSubContent(int focusitem)
	{
	    InitContent(focusitem);
	    RefreshContent();
	}

	//移动到下一个
	public void MoveForward()
	{
	    // The step time is held at 0.1 seconds or more, which also keeps the coroutine's division
	    // by it away from zero.
	    if(m_AutoMoveTime < 0.1f)
	    {
		m_AutoMoveTime = 0.1f;
	    }
	    if(MoveState.Static == m_MovingState)
	    {
		// A step needs a focused card with another card after it.
		if(m_FocusIndex < 0 || m_FocusIndex >= m_Contents.Count - 1)
		{
		    return;
		}
		StartCoroutine(MoveItemCoroutine(m_FocusIndex + 1));
	    }
	}

	//移动到上一个
	public void MoveBackward()
	{
	    if(m_AutoMoveTime < 0.1f)
	    {
		m_AutoMoveTime = 0.1f;
	    }
	    if (MoveState.Static == m_MovingState)
	    {
		// A step back needs a focused card with another card before it.
		if (m_FocusIndex < 1 || m_FocusIndex > m_Contents.Count - 1 )
		{
		    return;
		}
		StartCoroutine(MoveItemCoroutine(m_FocusIndex - 1));
	    }
	}

	//移动到下一个，判断有没有成功移动
	public bool MoveForward2()
	{
	    if(m_AutoMoveTime < 0.1f)
	    {
		m_AutoMoveTime = 0.1f;
	    }
	    if(MoveState.Static == m_MovingState)
	    {
		if(m_FocusIndex < 0 || m_FocusIndex >= m_Contents.Count - 1)
		{
		    return false;
		}
		StartCoroutine(MoveItemCoroutine(m_FocusIndex + 1));
		return true;
	    }
	    return false;
	}

	//移动到上一个，判断有没有成功移动
	public bool MoveBackward2()
	{
	    if(m_AutoMoveTime < 0.1f)
	    {
		m_AutoMoveTime = 0.1f;
	    }
	    if (MoveState.Static == m_MovingState)
	    {
		if (m_FocusIndex < 1 || m_FocusIndex > m_Contents.Count - 1 )
		{
		    return false;
		}
		StartCoroutine(MoveItemCoroutine(m_FocusIndex - 1));
		return true;
	    }
	    return false;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if(m_Contents.Count < 1)
	    {
		return;
	    }
	    
	    if(MoveState.FreeMoving == m_MovingState)
	    {
		// UpdateFreedomOffset returns false once it has snapped onto a card, which ends free
		// motion.
		if(UpdateFreedomOffset())
		{
		    m_MovingState = MoveState.FreeMoving;
		}
		else
		{
		    m_MovingState = MoveState.Static;
		}
		RefreshContent();
	    }
	    
	}

	/// <summary>
	/// Rebuilds all cards from m_CoreObject, lays them out and focuses one of them, leaving the row
	/// Static.
	/// </summary>
	private void InitContent(int focusindex)
	{
	    // The upper bound depends only on the card distance and direction, so it can be set before
	    // the cards are built.
	    m_MaxDragOffsetPos = GetMaxDragOffset();
	    // A step still running is stopped, and the cards of an earlier build destroyed,
	    // before the new ones are made.
	    StopAllCoroutines();
	    for (int i = 0; i < m_Contents.Count; ++i)
	    {
		GameObject.Destroy(((Component)m_Contents[i]).gameObject);
	    }
	    m_Contents.Clear();
	    m_ItemOffset.Clear();
	    if(m_CoreObject.Count < 1)
	    {
		m_FocusIndex = -1;
		return;
	    }
	    // The focus is clamped into range: with 3 objects, 7 becomes 2 and -1 becomes 0.
	    focusindex = focusindex < 0 ? 0 :
		( focusindex > (m_CoreObject.Count - 1) ? m_CoreObject.Count - 1 : focusindex );
	    bool bSuccess = true;
	    float totaloffset = 0f;
	    for (int i = 0; i < m_CoreObject.Count; ++i)
	    {
		GameObject obj = GameObject.Instantiate<GameObject>(m_DisplayPrefab);
		ISubDragContentInterf displayobj = obj.GetComponent<ISubDragContentInterf>();
		// A prefab without the card component ends the build, and the whole row is torn down
		// below.
		if (null == displayobj)
		{
		    GameObject.Destroy(obj);
		    bSuccess = false;
		    break;
		}
		// Parenting to this transform is what lets ClearSubContent and the failure cleanup find
		// the card.
		obj.transform.SetParent(transform);
		obj.transform.localScale = Vector3.one;
		m_Contents.Add(displayobj);
		if (!displayobj.RefreshRefrence(m_CoreObject[i]))
		{
		    bSuccess = false;
		    break;
		}
		m_ItemOffset.Add(GetPos(totaloffset));
		totaloffset += m_ContentDistance;
	    }
	    // On failure, every child of this transform is destroyed, while m_CoreObject is kept.
	    if(!bSuccess)
	    {
		m_Contents.Clear();
		m_ItemOffset.Clear();
		List<GameObject> waitDel = new List<GameObject>();
		foreach (Transform child in transform)
		{
		    waitDel.Add(child.gameObject);
		}
		for(int i = 0; i < waitDel.Count; ++i)
		{
		    GameObject.Destroy(waitDel[i]);
		}
		m_FocusIndex = -1;
		m_MovingState = MoveState.Static;
		return;
	    }
	    // The lower bound is taken from the last card's offset, so it needs at least one laid-out
	    // card.
	    m_MinDragOffsetPos = GetMinDragOffset(m_ItemOffset[m_ItemOffset.Count - 1]);
	    SetDragVelocity(Vector3.zero);
	    // This sets the offset and reports the focus, but the cards are only moved by the
	    // RefreshContent that callers run next.
	    SetOffsetToItem(focusindex);
	    m_MovingState = MoveState.Static;
	}

	//return the max drag offset of all contents along the item direction
	private Vector3 GetMaxDragOffset()
	{
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		return new Vector3(m_ContentDistance * 0.3f, 0f, 0f);
	    }
	    return new Vector3(0f, m_ContentDistance * 0.3f, 0f);
	}

	//return the min drag offset of all contents along the item direction
	private Vector3 GetMinDragOffset(Vector3 lastitemoffset)
	{
	    if (ItemDirection.Horizon == m_ItemDirection)
	    {
		return
		    new Vector3(-lastitemoffset.x - m_ContentDistance * 0.3f, 0f, 0f);
	    }
	    return
		new Vector3(0f, -lastitemoffset.y - m_ContentDistance * 0.3f, 0f);
	}

	private void RefreshContent()
	{
	    if(m_Contents.Count < 1)
	    {
		return;
	    }
	    for(int i = 0;i < m_Contents.Count; ++i)
	    {

		// For example, offset -100 and a card at 300 give 200, which is a distance value of 2.
		Vector3 finalpos = m_DragOffset + m_ItemOffset[i];
		m_Contents[i].SetOffset(finalpos, GetDistanceValue(ref finalpos));
	    }

	}

	private Vector3 GetPos(float offset)
	{
	    if (ItemDirection.Horizon == m_ItemDirection)
	    {
		return new Vector3(offset, m_CenterOffset, 0f);
	    }
	    return new Vector3(m_CenterOffset, offset, 0f);
	}

	//get the distance of contents to center,which can transmit to sub contents
	private float GetDistanceValue(ref Vector3 offset)
	{
	    if (ItemDirection.Horizon == m_ItemDirection)
	    {
		// Signed and in card units: 0 for the centred card, negative for the cards before it.
		return offset.x / m_ContentDistance;
	    }
	    return offset.y / m_ContentDistance;
	}

	//when dragging ,to process the drag offset
	private void ProcessDrag(Vector3 delta)
	{
	    if (m_Contents.Count < 1)
	    {
		return;
	    }
	    // The delta is scaled down near the bound it heads for, then clamped to the bounds.
	    m_DragOffset += delta * GetDragRatio(delta);
	    ClampDragOffset(ref m_DragOffset);
	}

	//do not to clamp mutiple times,so clamp the offset when do offset computing
	private void ClampDragOffset(ref Vector3 inout)
	{
	    // Each component is clamped on its own; both bounds are 0 on the other axis, so that
	    // component is forced to 0.
	    inout.x = inout.x < m_MinDragOffsetPos.x ? 
		m_MinDragOffsetPos.x : 
		(inout.x > m_MaxDragOffsetPos.x ? m_MaxDragOffsetPos.x : inout.x );
	    inout.y = inout.y < m_MinDragOffsetPos.y ?
		m_MinDragOffsetPos.y :
		(inout.y > m_MaxDragOffsetPos.y ? m_MaxDragOffsetPos.y : inout.y );
	    inout.z = inout.z < m_MinDragOffsetPos.z ?
		m_MinDragOffsetPos.z :
		(inout.z > m_MaxDragOffsetPos.z ? m_MaxDragOffsetPos.z : inout.z );

	}

	//update offset while free droretion
	private bool UpdateFreedomOffset()
	{
	    if(m_Contents.Count < 1)
	    {
		return false;
	    }
	    // Very short frames are skipped, which keeps the division by deltaTime below from blowing
	    // up; free motion continues.
	    if(Time.deltaTime < 0.0002f)
	    {
		return true;
	    }
	    int index = -1;
	    float distance = GetNearestItemDistance(ref index);
	    // Snaps once the nearest card is closer than 0.55 of this frame's travel and the speed is
	    // under m_AttractiveVelLimit.
	    if((Mathf.Abs(distance) < GetAttractLimitDistance(m_DragVelocity)
			&& (Mathf.Abs(m_DragVelocity.x) + Mathf.Abs(m_DragVelocity.y))
			< m_AttractiveVelLimit))
	    {
		SetOffsetToItem(index);
		m_DragVelocity = Vector3.zero;
		return false;
	    }
	    // The distance is turned into half-card units with a floor of 0.3: -25 with distance 100
	    // gives -0.5, then -0.65, so +0.65 × deltaTime × m_Attractive is added, pushing the row
	    // toward that card.
	    distance /= m_ContentDistance;
	    distance *= 2f;
	    distance = distance > 0 ? distance * 0.7f + 0.3f : distance * 0.7f - 0.3f;
	    CombineAttractive( ref m_DragVelocity , -distance*Time.deltaTime*m_Attractive);
	    // Damping is applied per frame, so it depends on the frame rate.
	    m_DragVelocity *= 0.9f;
	    ClampVel(ref m_DragVelocity);
	    // The velocity is recomputed from the clamped step, so running into a bound removes the
	    // speed toward it.
	    Vector3 final = m_DragOffset + m_DragVelocity * Time.deltaTime;
	    ClampDragOffset(ref final);
	    m_DragVelocity = final - m_DragOffset;
	    m_DragVelocity /= Time.deltaTime;
	    m_DragOffset = final;
	    return true;
	}

	//when the velocity is small enough, change the state from freedom to static
	private float GetAttractLimitDistance(Vector3 vel)
	{
	    // A fast row therefore snaps from farther away than a slow one.
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		return Mathf.Abs(vel.x * Time.deltaTime * 0.55f);
	    }
	    return Mathf.Abs(vel.y * Time.deltaTime * 0.55f);
	}

	//set the velocity of drag content while user end drag
	private void SetDragVelocity(Vector3 vel)
	{
	    if(m_Contents.Count < 1)
	    {
		return;
	    }
	    // Only the axis component of the release velocity is kept, limited to
	    // m_MaxDragEndVelocity.
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		m_DragVelocity.x = Mathf.Clamp(vel.x, -m_MaxDragEndVelocity, m_MaxDragEndVelocity);
		m_DragVelocity.y = 0f;
		m_DragVelocity.z = 0f;
		return;
	    }
	    m_DragVelocity.x = 0f;
	    m_DragVelocity.y = Mathf.Clamp(vel.y, -m_MaxDragEndVelocity, m_MaxDragEndVelocity);
	    m_DragVelocity.z = 0f;
	}

	/// <summary>
	/// Returns the signed distance of the card nearest the centre and sets index to that card; on a
	/// tie the earlier card wins, and with no cards index stays -1.
	/// </summary>
	private float GetNearestItemDistance(ref int index)
	{
	    float mindistance = 1000000f;
	    index = -1;
	    float curoffset = 0f;
	    if (ItemDirection.Horizon == m_ItemDirection)
	    {
		for (int i = 0; i < m_ItemOffset.Count; ++i)
		{
		    curoffset = m_DragOffset.x + m_ItemOffset[i].x;
		    if (Mathf.Abs(curoffset) < Mathf.Abs(mindistance))
		    {
			mindistance = curoffset;
			index = i;
		    }
		}
	    }
	    else
	    {
		for(int i = 0; i < m_ItemOffset.Count; ++i)
		{
		    curoffset = m_DragOffset.y + m_ItemOffset[i].y;
		    if (Mathf.Abs(curoffset) < Mathf.Abs(mindistance))
		    {
			mindistance = curoffset;
			index = i;
		    }
		}
	    }
	    return mindistance;
	}

	//combine attractive to the velocity of contents
	private void CombineAttractive(ref Vector3 vel, float attractive)
	{
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		vel.x += attractive;
		vel.y = 0f;
		vel.z = 0f;
		return;
	    }
	    vel.x = 0f;
	    vel.y += attractive;
	    vel.z = 0f;
	}

	//to ensure the velocity is not bigger than the max velocity when process the velocity
	private void ClampVel(ref Vector3 vel)
	{
	    if (ItemDirection.Horizon == m_ItemDirection)
	    {
		vel.x = Mathf.Clamp(vel.x, -m_MaxVelocity, m_MaxVelocity);
		vel.y = 0f;
		vel.z = 0f;
		return;
	    }
	    vel.x = 0f;
	    vel.y = Mathf.Clamp(vel.y, -m_MaxVelocity, m_MaxVelocity);
	    vel.z = 0f;
	}

	private void SetOffsetToItem(int index)
	{
	    // An index out of range leaves the focus and offset unchanged.
	    if(index < 0 || index >= m_Contents.Count)
	    {
		return;
	    }
	    m_FocusIndex = index;
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		// Only the axis component is changed; the other component is left as it is.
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

	//move to special item
	private IEnumerator MoveItemCoroutine(int index)
	{
	    // Marked AutoMoving so that drags and further steps are ignored until the step ends.
	    m_MovingState = MoveState.AutoMoving;
	    Vector3 beginpos = m_DragOffset;
	    Vector3 destpos = Vector3.zero;
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		destpos.x = -m_ItemOffset[index].x;
	    }
	    else
	    {
		destpos.y = -m_ItemOffset[index].y;
	    }
	    float posratio = 0f;
	    float starttime = Time.time;
	    float endtime = Time.time + m_AutoMoveTime;
	    // The eased ratio is passed to Vector3.Lerp, which clamps it to 0..1, so curve values
	    // beyond that range cannot overshoot the target.
	    while(Time.time < endtime)
	    {
		posratio = (Time.time - starttime)/ m_AutoMoveTime;
		posratio = m_AutoMoveCurve.Evaluate(posratio);
		m_DragOffset = Vector3.Lerp(beginpos, destpos, posratio);
		RefreshContent();
		yield return null;
	    }
	    // After the end time the offset is set exactly on the target, whatever the last frame
	    // reached.
	    m_DragOffset = destpos;
	    RefreshContent();
	    // The focus is set and reported to m_FocusAction as a snap does.
	    SetOffsetToItem(index);
	    SetDragVelocity(Vector3.zero);
	    m_MovingState = MoveState.Static;
	}

	//get the drageRatio,when the contents is very near the border it heads for, slow the drag
	private float GetDragRatio(Vector3 delta)
	{
	    // The room left before each bound; the sign of delta picks the bound the drag heads for.
	    Vector3 leftOffset = m_DragOffset - m_MinDragOffsetPos;
	    Vector3 rightOffset = m_MaxDragOffsetPos - m_DragOffset;
	    float totalOffset = 0f;
	    if(ItemDirection.Horizon == m_ItemDirection)
	    {
		totalOffset = delta.x < 0f ? leftOffset.x : rightOffset.x;
	    }
	    else
	    {
		totalOffset = delta.y < 0f ? leftOffset.y : rightOffset.y;
	    }
	    // Within 30% of a card from the bound it heads for, the drag is slowed quadratically, e.g.
	    // 15 units left of 30 gives 0.5 squared = 0.25; at the bound it is 0. A drag back away
	    // from a bound is measured against the other one, so it is not slowed there.
	    totalOffset /= m_ContentDistance * 0.3f;
	    // Beyond 30% of a card from that bound the drag is not slowed.
	    if(totalOffset > 1)
	    {
		return 1f;
	    }
	    return totalOffset * totalOffset;
	}
    }
}
