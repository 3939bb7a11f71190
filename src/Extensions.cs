using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions {
  /// <summary>
  /// Recursive Find() that checks if the target or any children (and their children, and theirs, etc.) has the given name.
  /// </summary>
  public static Transform FindInHierarchy(this Transform target, string name) {
    // Checks the target before its children, so a depth-first search returns the first match at
    // any depth.
    if (target.name == name) {
      return target;
    }

    for (int i = 0; i < target.childCount; ++i) {
      Transform t = FindInHierarchy(target.GetChild(i), name);
      if (t != null) {
        return t;
      }
    }
    // Null when nothing in the hierarchy matches.
    return null;
  }

  /// <summary>
  /// The direct children, in order.
  /// </summary>
  public static List<Transform> GetChildren(this Transform target) {
    List<Transform> children = new List<Transform>();
    for (int i = 0; i < target.childCount; ++i) {
      children.Add(target.GetChild(i));
    }
    return children;
  }

  /// <summary>
  /// Overrides the current x position.
  /// </summary>
  public static void SetX(this Transform target, float x) {
    // Sets the world position, not the local position.
    target.transform.position = new Vector3(
      x, 
      target.transform.position.y, 
      target.transform.position.z); 
  }

  /// <summary>
  /// Overrides the current y position.
  /// </summary>
  public static void SetY(this Transform target, float y) {
    target.transform.position = new Vector3(
      target.transform.position.x, 
      y, 
      target.transform.position.z); 
  }

  /// <summary>
  /// Overrides the current z position.
  /// </summary>
  public static void SetZ(this Transform target, float z) {
    target.transform.position = new Vector3(
      target.transform.position.x, 
      target.transform.position.y, 
      z); 
  }

  /// <summary>
  /// Vector3 is a value type, so these return a changed copy and leave the original as it is.
  /// </summary>
  public static Vector3 OverrideX(this Vector3 target, float x) {
    return new Vector3(x, target.y, target.z);
  }

  public static Vector3 OverrideY(this Vector3 target, float y) {
    return new Vector3(target.x, y, target.z);
  }

  public static Vector3 OverrideZ(this Vector3 target, float z) {
    return new Vector3(target.x, target.y, z);
  }

  public static Color OverrideAlpha(this Color target, float a) {
    return new Color(target.r, target.g, target.b, a);
  }

  public static IEnumerator WaitForLeanTween(int id) {
    // Completes on the first frame the tween id is no longer active.
    while (LeanTween.isTweening(id)) {
      yield return null;
    }
  }

  public static IEnumerator InvokeActionOnEndOfFrame(System.Action a) {
    // Runs the action after the frame has finished rendering; the caller has to start this as a
    // coroutine.
    yield return new WaitForEndOfFrame();
    a();
  }
}
