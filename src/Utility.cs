/*
 * Coroutine helpers that move a float, vector or colour toward a target over a duration through a
 * setter, flash a colour in two legs, cache yield instructions, and turn xy positions into degrees
 * from the x axis and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    public static class Yielders
    {
        /// <summary>
        /// Keyed by the exact float, so each distinct duration keeps one shared WaitForSeconds for
        /// good.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds> _waitForSeconds = new Dictionary<float, WaitForSeconds>();

        public static WaitForEndOfFrame WaitForEndOfFrame { get; } = new WaitForEndOfFrame();

        public static WaitForSeconds WaitForSeconds(float seconds)
        {
            if (!_waitForSeconds.TryGetValue(seconds, out WaitForSeconds wait))
            {
                wait = new WaitForSeconds(seconds);
                _waitForSeconds[seconds] = wait;
            }
            return wait;
        }
    }

    public static IEnumerator LerpValueOverTime(float start, float target, float duration, Action<float> setter)
    {
        return LerpOverTime(duration, t => setter(Mathf.Lerp(start, target, t)));
    }

    public static IEnumerator LerpPositionOverTime(Vector3 start, Vector3 target, float duration, Action<Vector3> setter)
    {
        return LerpOverTime(duration, t => setter(Vector3.Lerp(start, target, t)));
    }

    public static IEnumerator LerpColorOverTime(Color start, Color target, float duration, Action<Color> setter)
    {
        return LerpOverTime(duration, t => setter(Color.Lerp(start, target, t)));
    }

    public static IEnumerator FlashColor(Color start, Color flash, float duration, Action<Color> setter)
    {
        return FlashColorMid(start, flash, start, duration, setter);
    }

    public static IEnumerator FlashColorMid(Color start, Color mid, Color end, float duration, Action<Color> setter)
    {
        // Each leg takes half the duration and finishes before the next starts: FlashColor(white,
        // red, 1) reaches red at about 0.5 s and white at 1 s.
        yield return LerpColorOverTime(start, mid, duration * 0.5f, setter);
        yield return LerpColorOverTime(mid, end, duration * 0.5f, setter);
    }

    /// <summary>
    /// With duration 1 and 0.25 s frames, the step sees 0, 0.25, 0.5, 0.75 and then exactly 1; a
    /// duration of zero or less sets 1 at once.
    /// </summary>
    private static IEnumerator LerpOverTime(float duration, Action<float> step)
    {
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            step(elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return Yielders.WaitForEndOfFrame;
        }
        step(1f);
    }

    public static float mod(float value, float m)
    {
        // The % operator keeps the value's sign, so -30 gives -30, which is then lifted to 330.
        float result = value % m;
        return result < 0f ? result + m : result;
    }

    public static float GetOrthographicAngle(Vector3 position)
    {
        return mod(Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg, 360f);
    }

    public static Vector2 GetPositionFromAngle(float angle, float height)
    {
        return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * height;
    }
}
