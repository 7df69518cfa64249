// Plain stand-in of 2D Toolkit's sprite: a collection, a sprite id and a scale; Build puts the sprite's material on the renderer (nothing is drawn).
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	[SerializeField]
	protected int _spriteId;
	[SerializeField]
	Vector3 _scale = new Vector3(1f, 1f, 1f);

	public int spriteId {
		get { return _spriteId; }
		set {
			if (value != _spriteId) {
				_spriteId = value;
				Build();
			}
		}
	}

	public Vector3 scale {
		get { return _scale; }
		set { _scale = value; }
	}

	protected virtual void Awake() {
		Build();
	}

	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) {
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.collection = spriteCollection;
		sprite._spriteId = spriteId;
		sprite.Build();
		return sprite;
	}

	public void Build() {
		if (collection == null || _spriteId < 0 || _spriteId >= collection.spriteDefinitions.Length) {
			return;
		}
		Material material = collection.spriteDefinitions[_spriteId].material;
		if (material == null) {
			return;
		}
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null) {
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		meshRenderer.sharedMaterial = material;
	}
}
