// Replacement for the asset store's UltimateJoystick, written from its callers: an on-screen joystick
// whose axes say where the pointer holds it, from its centre in units of its radius.
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    Vector2 held;

    /// <summary>The pointer holds the joystick at this point, clamped to the unit circle; null lets go.</summary>
    public void Pointer(Vector2? point) => held = enabled && point.HasValue ? Vector2.ClampMagnitude(point.Value, 1f) : Vector2.zero;

    public float GetHorizontalAxis() => enabled ? held.x : 0f;

    public float GetVerticalAxis() => enabled ? held.y : 0f;

    /// <summary>Lets go, and takes no more input until it is enabled again.</summary>
    public void DisableJoystick()
    {
        held = Vector2.zero;
        enabled = false;
    }
}
