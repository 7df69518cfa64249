/*
 * Moves the object along a randomly bent curve from (-5,0,0) to (5,0,0) and jumps back to the
 * start once t passes 1.
 */
using UnityEngine;

public class BezierBehavior : MonoBehaviour
{
    public Bezier Bezier;

    private float t;

    void Start()
    {
        Bezier = new Bezier(new Vector3(-5, 0, 0),
            Random.insideUnitSphere*2,
            Random.insideUnitSphere*2,
            new Vector3(5, 0, 0));
    }
    void Update()
    {
        var value = Bezier.GetPointAtTime(t);

        transform.position = value;
        // The step is fixed per frame, so one pass takes about 1000 frames whatever the frame
        // rate.
        t += 0.001f;

        if (t > 1)
        {
            t = 0f;
        }
    }
}
