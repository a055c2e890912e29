/*
 * Helpers for a null check on inspector references, which logs an error naming the object and its
 * script type, and for Vector3 values, which come back as new copies with one coordinate replaced
 * or the length clamped.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static bool ValidateInspectorField(this MonoBehaviour behaviour, Object field)
    {
        if (field == null)
        {
            Debug.LogError(behaviour.name + ": Inspector field of " + behaviour.GetType().Name + " is not set.", behaviour);
            return false;
        }
        return true;
    }

    public static Vector3 SetX(this Vector3 vector, float x)
    {
        return new Vector3(x, vector.y, vector.z);
    }

    public static Vector3 SetY(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    public static Vector3 SetZ(this Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    /// <summary>
    /// For example, (3, 4, 0) with min 1 and max 2 has length 5 and becomes (1.2, 1.6, 0).
    /// </summary>
    public static Vector3 ClampMinMaxMagnitude(this Vector3 vector, float min, float max)
    {
        float magnitude = vector.magnitude;
        if (magnitude < min)
        {
            return vector.normalized * min;
        }
        return magnitude > max ? vector.normalized * max : vector;
    }
}
