using UnityEngine.EventSystems;
using UnityEngine;

namespace CustomUI
{
    //interface of a drag element sub class,it can combine to the drag elements base class
    public interface ISubDragContentInterf 
    {
	/// <summary>
	/// distancevalue is the signed distance from center in card units.
	/// </summary>
	void SetOffset(Vector3 offset, float distancevalue);

	/// <summary>
	/// Returning false makes the owner discard all cards.
	/// </summary>
	bool RefreshRefrence( ScriptableObject obj );

	void SetVisable(bool bVis);
    }
}
