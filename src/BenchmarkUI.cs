/*
 * Resets a set of scene visuals on demand: PrepareVisuals calls Reset on every listed rotator,
 * then on every listed colour cycler.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using ThreadPriority = System.Threading.ThreadPriority;

public class BenchmarkUI : MonoBehaviour
{
    /// <summary>
    /// Unity serializes these public lists, so they are usually filled in the Inspector; a null
    /// entry throws when its Reset is called.
    /// </summary>
    public List<RectRotator> rects;
    public List<ImageColourCycler> cyclers;

    public void PrepareVisuals()
    {
		foreach(RectRotator rect in rects)
		{
			rect.Reset();
		}
		
		foreach(ImageColourCycler cycler in cyclers)
		{
			cycler.Reset();
		}
    }
}
