/*
 * Moves an entity sideways at a constant speed while keeping it on or above the ground, then moves
 * it into whichever stage layer the ground lookup reports under it. UpdateEntity returns false
 * when the base update fails or the entity changes layer, and true otherwise; _checkDelete removes
 * it once it is left of both the layer's edge and the screen.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Entities/DynamicEntity")]
public class DynamicEntity : Entity
{
	public float velocity = 0;
	public float screenEdgeRemoveRange = 0;
	public float minGroundDeltaY;
	
	internal bool isPhysical;
	
	internal override void Activate()
	{
		base.Activate();
		isPhysical = false;
	}

	internal override bool UpdateEntity()
	{
		bool result = base.UpdateEntity();
		if (!result)
		{
			return result;
		}
		Vector3 myPosition = transform.position;
		Vector3 currentGroundPoint = new Vector3();
		Vector3 currentGroundNormal = new Vector3();
		StageGenerated stage;
		PhaseGenerated phase;
		
		if (!isPhysical) {
			float deltaTime = Time.deltaTime;
			float deltaX = velocity * deltaTime;
			myPosition.x += deltaX;
			
			Game.instance.GetGroundPositionAndNormalAt(myPosition.x, ref currentGroundPoint, ref currentGroundNormal, out phase, out stage, false, false);
			// This only lifts the entity: if it is already higher than ground plus
			// minGroundDeltaY, it keeps its y.
			if (transform.position.y <= currentGroundPoint.y + minGroundDeltaY) {
				myPosition.y = currentGroundPoint.y + minGroundDeltaY;
			}
			
			transform.position = myPosition;
		} else {
			Game.instance.GetGroundPositionAndNormalAt(myPosition.x, ref currentGroundPoint, ref currentGroundNormal, out phase, out stage, false, false);
		}
		
		_adjustRenderBounds();
		
		if (stage != null && _layerGenerated != stage.PlayLayer) {
			LayerGenerated tempGenerated = this._layerGenerated;
			// A layer flagged OutOffScreen is refused, so the entity stays in its current layer
			// and still reports success.
			if ((stage.PlayLayer.GroundState & GroundState.OutOffScreen) == GroundState.OutOffScreen) {
				Debug.LogError(this + " changed error stage from " + tempGenerated.name + " to " + _layerGenerated.name);
				return true;
			}
			
			this._layerGenerated = stage.PlayLayer;
			_layerGenerated.Entities.Add(this);
			transform.parent = stage.PlayLayer.transform;
			return false;
		} else {
			return true;
		}
	}
	
	protected override bool _checkDelete()
	{
		if (Bounds.max.x >= this._layerGenerated.ScreenMaxLeftEdgePosX - screenEdgeRemoveRange) {
			return false;
		}
		
		return (Camera.mainCamera.WorldToScreenPoint(Bounds.max).x < 0);
	}
}
