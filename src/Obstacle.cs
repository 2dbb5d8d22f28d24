/*
 * Holds an obstacle's horizontal span; myInit takes length from the first SpriteRenderer's bounds.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [HideInInspector]
    public float startX;
    [HideInInspector]
    public float endX;
    [HideInInspector]
    public float length;

    public void myInit()
    {
        var render = GetComponentInChildren<SpriteRenderer>();
        length = render.bounds.size.x;
    }

    public bool containsPosX(float x)
    {
        // Both ends count as inside.
        return startX <= x && x <= endX;
    }
}
