// Replacement for the asset store's SimpleTouchController, written from its caller: a touch area that
// tells where the pointer holds it, from its centre in units of its half size.
using UnityEngine;

public class SimpleTouchController : MonoBehaviour
{
    Vector2 touch;

    /// <summary>The pointer holds the area at this point, clamped to the unit circle; null lets go.</summary>
    public void Pointer(Vector2? point) => touch = point.HasValue ? Vector2.ClampMagnitude(point.Value, 1f) : Vector2.zero;

    public Vector2 GetTouchPosition => touch;
}
