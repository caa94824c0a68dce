using UnityEngine.EventSystems;
using UnityEngine;

namespace CustomUI
{
    //interface of a drag elements base class,cover the drag act interface
    public interface IDragContentInterf
    {
	/// <summary>
	/// Receives the pointer movement for this frame.
	/// </summary>
	void Drag(Vector3 delta);

	void DragBegin(PointerEventData eventData);

	/// <summary>
	/// Receives the release velocity that starts the glide.
	/// </summary>
	void DragEnd(Vector3 vel);
    }
}
