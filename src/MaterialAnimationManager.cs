/*
 * Scrolls the texture offset of each listed material property. Each frame, X is speed times
 * elapsed time wrapped by modulo 1, while Y stays at the value read in OnEnable.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/MaterialAnimationManager")]
public class MaterialAnimationManager : MonoBehaviour {
    [System.Serializable]
    public sealed class MaterialData{
        public Material material;
        public string propertyName;
        public float speed;
        public bool normalize;

        internal Vector2 _offset;
    }

    public Vector2 velocity;

    public MaterialData[] materials;

    void Reset(){
    }

    void OnEnable(){
        foreach(var data in materials){
            data._offset = data.material.GetTextureOffset(data.propertyName);
        }
    }

    void Update() {
        foreach (var data in materials) {
            // Example: speed 0.3 at 5 seconds gives 1.5, which wraps to 0.5; a negative speed
            // stays negative after the modulo.
            float offset = data.speed * Time.time;

            offset %= 1;

            data.material.SetTextureOffset(data.propertyName, new Vector2(offset, data._offset.y));
        }
    }
}
