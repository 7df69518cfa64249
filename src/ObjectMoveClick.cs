/*
 * On click, springs the drag panel toward minus this object's x, measured in the panel's local
 * space.
 */
using UnityEngine;
public class ObjectMoveClick : MonoBehaviour
{
	public UIDraggablePanel dragPanel;
	private void OnClick()
	{
		Vector3 vector = dragPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(base.transform.position);
		SpringPanel.Begin(dragPanel.gameObject, new Vector3(-vector.x, 0f, 0f), 8f);
		Debug.Log("move " + vector);
	}
}
