/*
 * Gathers general helpers used across the game: child iteration, scaling, time-scale changes,
 * tweened counting, delayed calls, and random, first, last and shuffle access to lists and arrays.
 * The CountTo overloads share a single float or int coroutine, which runs on
 * MainThreadExecutor.instance rather than on the caller. The vector overloads are built on the
 * float version. The empty-collection helpers return default(T) instead of throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PeldeLix.Tools.Unity;
using System;

public static class Extensions
{
    public static void ForAllChildren(this GameObject go, Action<Transform> action)
    {
        ForAllChildren(go.transform, action);
    }

    /// <summary>
    /// Only direct children are visited; grandchildren are not reached.
    /// </summary>
    public static void ForAllChildren(this Transform t, Action<Transform> action)
    {
        foreach (Transform tc in t)
        {
            action(tc);
        }
    }

    public static void SetScale(this GameObject go, float scale)
    {
        SetScale(go.transform, scale);
    }

    public static void SetScale(this Transform t, float scale)
    {
        Vector3 v = t.localScale;
        v.x = scale;
        v.y = scale;
        v.z = scale;
        t.localScale = v;
    }

    public static void SetScaleX(this GameObject go, float scaleX)
    {
        SetScaleX(go.transform, scaleX);
    }

    public static void SetScaleX(this Transform t, float scaleX)
    {
        Vector3 v = t.localScale;
        v.x = scaleX;
        t.localScale = v;
    }

    public static void SetScaleY(this GameObject go, float scaleY)
    {
        SetScaleY(go.transform, scaleY);
    }

    public static void SetScaleY(this Transform t, float scaleY)
    {
        Vector3 v = t.localScale;
        v.y = scaleY;
        t.localScale = v;
    }

    public static void SetScaleZ(this GameObject go, float scaleZ)
    {
        SetScaleZ(go.transform, scaleZ);
    }

    public static void SetScaleZ(this Transform t, float scaleZ)
    {
        Vector3 v = t.localScale;
        v.z = scaleZ;
        t.localScale = v;
    }

    /// <summary>
    /// Keeps the physics step proportional to game speed. With the base step of 0.02, a timeScale
    /// of 0.5 gives 0.01, so the number of physics steps per real second stays the same.
    /// </summary>
    public static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        Time.fixedDeltaTime = 0.02f * timeScale;
    }

    /// <summary>
    /// The step and finish callbacks outlive the caller object, because the coroutine belongs to
    /// MainThreadExecutor.instance.
    /// </summary>
    public static void CountTo(this int start, int target, float duration, Action<int> stepAction, Action finishAction = null, Easings.EasingFunctions easing = Easings.EasingFunctions.Linear)
    {
        MainThreadExecutor.instance.StartCoroutine(IntSubCountTo(start, target, duration, stepAction, finishAction, easing));
    }

    /// <summary>
    /// Time is measured with realtimeSinceStartup, so the count keeps running when Time.timeScale
    /// is 0. The first step fires at once, with progress 0. A duration of 0 or less skips the loop
    /// and emits only target.
    /// </summary>
    private static IEnumerator IntSubCountTo(int start, int target, float duration, Action<int> stepAction, Action finishAction = null, Easings.EasingFunctions easing = Easings.EasingFunctions.Linear)
    {
        float diff = target - start;

        float initialValue = start;
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration;
            progress = Easings.Easing.Interpolate(progress, easing);
            // The int cast truncates. For example, counting 0 to 10 with linear easing at progress
            // 0.55 gives 5, not 6.
            start = (int)(initialValue + progress * diff);
            stepAction(start);
            yield return null;
            timer += Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
        }
        // The loop ends before progress reaches 1, so the exact target is always emitted as the
        // last step, before finishAction.
        stepAction(target);
        if (finishAction != null)
            finishAction();
    }

    public static void CountTo(this float start, float target, float duration, Action<float> stepAction, Action finishAction = null, Easings.EasingFunctions easing = Easings.EasingFunctions.Linear)
    {
        MainThreadExecutor.instance.StartCoroutine(FloatSubCountTo(start, target, duration, stepAction, finishAction, easing));
    }

    private static IEnumerator FloatSubCountTo(float start, float target, float duration, Action<float> stepAction, Action finishAction = null, Easings.EasingFunctions easing = Easings.EasingFunctions.Linear)
    {
        float diff = target - start;

        float initialValue = start;
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration;
            progress = Easings.Easing.Interpolate(progress, easing);
            start = (initialValue + progress * diff);
            stepAction(start);
            yield return null;
            timer += Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
        }
        stepAction(target);
        if (finishAction != null)
            finishAction();
    }

    /// <summary>
    /// Counts a float from 0 to 1 and maps each value onto the segment, so easing applies to the
    /// fraction of the way travelled.
    /// </summary>
    public static void CountTo(this Vector2 start, Vector2 target, float duration, Action<Vector2> stepAction, Action finishAction = null, Easings.EasingFunctions easing = Easings.EasingFunctions.Linear)
    {
        Vector2 diff = target - start;
        CountTo(0f, 1f, duration, (float val) => { stepAction(start + diff * val); }, finishAction, easing);
    }

    public static void CountTo(this Vector3 start, Vector3 target, float duration, Action<Vector3> stepAction, Action finishAction = null, Easings.EasingFunctions easing = Easings.EasingFunctions.Linear)
    {
        Vector3 diff = target - start;
        CountTo(0f, 1f, duration, (float val) => { stepAction(start + diff * val); }, finishAction, easing);
    }

    /// <summary>
    /// The coroutine belongs to the given MonoBehaviour, so it stops if that object is destroyed or
    /// deactivated before the delay ends.
    /// </summary>
    public static void ExecuteWithDelay(this MonoBehaviour mono, float delay, Action action, bool usesRealTime = false)
    {
        mono.StartCoroutine(subExecuteWithDelay(delay, action, usesRealTime));
    }

    private static IEnumerator subExecuteWithDelay(float delay, Action action, bool usesRealTime = false)
    {
        // With a delay of 0 or less, no wait is yielded and the action runs inside the
        // StartCoroutine call itself.
        if (delay > 0)
        {
            if (usesRealTime)
                yield return new WaitForSecondsRealtime(delay);
            else
                yield return new WaitForSeconds(delay);
        }
        action();
    }


    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the index stays within 0 to Length-1. An
    /// empty array yields default(T).
    /// </summary>
    public static T Random<T>(this T[] array)
    {
        if (array.Length <= 0)
            return default(T);
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T Random<T>(this List<T> array)
    {
        if (array.Count <= 0)
            return default(T);
        return array[UnityEngine.Random.Range(0, array.Count)];
    }

    /// <summary>
    /// On an empty list this returns default(T), which for value types cannot be told apart from a
    /// stored default element.
    /// </summary>
    public static T Last<T>(this List<T> array)
    {
        if (array.Count <= 0)
            return default(T);
        return array[array.Count - 1];
    }

    public static T Last<T>(this T[] array)
    {
        if (array.Length <= 0)
            return default(T);
        return array[array.Length - 1];
    }

    public static T First<T>(this List<T> array)
    {
        if (array.Count <= 0)
            return default(T);
        return array[0];
    }

    public static T First<T>(this T[] array)
    {
        if (array.Length <= 0)
            return default(T);
        return array[0];
    }

    /// <summary>
    /// Fisher–Yates shuffle in place. Walking n down from Count-1 to 1, element n is swapped with a
    /// random index k in [0, n]. Lists of 0 or 1 items are left as they are.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Arrays also implement IList&lt;T&gt;, but this exact-type overload is the one chosen for
    /// them.
    /// </summary>
    public static void Shuffle<T>(this T[] list)
    {
        System.Random rng = new System.Random();
        int n = list.Length;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
