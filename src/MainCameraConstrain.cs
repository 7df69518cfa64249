/*
 * Each physics step, keeps this object at the main camera's X and a fixed PositionY while leaving
 * Z alone; it also runs in the editor.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/MainCameraConstrain")]
[ExecuteInEditMode]
public class MainCameraConstrain : MonoBehaviour {
    Transform _cameraTransform;

    public float PositionY;

    /// <summary>
    /// The camera transform is cached first, then applied once so the position is right before the
    /// first physics step.
    /// </summary>
    void OnEnable() {
        _cameraTransform = Camera.mainCamera.transform;

        FixedUpdate();
    }

    void FixedUpdate() {
        Vector3 pos = transform.position;

        pos.x = _cameraTransform.position.x;
        pos.y = PositionY;

        transform.position = pos;
    }
}
