/*
 * Draws a quad that turns with the player's velocity and slides an alpha mask. Awake builds the
 * quad from rectnagle with UVs 0 to 1 and assigns Material. UpdateEffect points the quad along the
 * vehicle's rigidbody velocity, evaluates a Bezier curve at coef and uses the resulting y to move
 * the _AlphaMask texture offset.
 */
using UnityEngine;

/// <summary>
/// Just VisualEffect.
/// </summary>
[AddComponentMenu("AroundTheWorld/Player/ForwardBoostEffect")]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class ForwardBoostEffect : MonoBehaviour {
    public Material Material;
	public Rect rectnagle;

	public float speedOverflow      = 100f;
	public float minimumCoef        = 0f;
	public float maximumCoef        = 0.5f;
	public float startTangent       = 0f;
	public float endTangent         = -0.5f;

	internal void Awake () {

		MeshFilter filter = GetComponent<MeshFilter>();
		filter.sharedMesh = new Mesh();
		Stone.GeometryUtil.CreateQuad(filter, rectnagle.xMin, rectnagle.xMax, rectnagle.yMin, rectnagle.yMax, 0f, 0f, 1f, 1f);
		renderer.sharedMaterial = Material;
    }

    internal void UpdateEffect(float coef) {
        
		Vector3 velocity = Game.player.vehicle.vehi.rigid.velocity;
		// Vector3.Angle gives an unsigned 0 to 180 value, so downward motion flips the sign to get
		// a full signed turn about Z.
		float angle = Vector3.Angle(Game.player.vehicle.vehi.rigid.velocity, Vector3.right);
		if (velocity.y < 0)
			angle = -angle;
		transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        //Особый код вычисления текущего uv для положения объекта.        
		Vector2 sourse, dest;
		sourse = new Vector2();
		dest = new Vector2();
		Vector2 sPoint = new Vector2(startTangent, 1);
		Vector2 ePoint = new Vector2(1, 1);
		Vector2 eTan = new Vector2(endTangent, 1);
		Bezier.GetAt(ref sourse, ref dest, ref sPoint, ref ePoint, ref eTan, coef);

        // Maps sourse.y into the range from minimumCoef to maximumCoef; with defaults 0 and 0.5, a
        // y of 0.5 gives offset 0.25.
        Material.SetTextureOffset("_AlphaMask", new Vector2(minimumCoef + sourse.y * (maximumCoef - minimumCoef), 0f));
    }
}
