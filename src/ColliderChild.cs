using UnityEngine;

/// <summary>
/// Костыль, обрабатывающий столкновения для составных маштабированных коллексторов.
/// </summary>
[AddComponentMenu("AroundTheWorld/GameObjects/Obstacle/ColliderChild")]
public class ColliderChild : MonoBehaviour {
	private IColliderRoot _collider;
	void Awake () {
		// The parent must carry a BaseObstacle that implements IColliderRoot, otherwise _collider
		// stays null and the first trigger throws.
		_collider = transform.parent.GetComponent<BaseObstacle>() as IColliderRoot;
	}

	void OnTriggerEnter(Collider other){
		_collider.OnTriggerEnter(other);
	}
}
