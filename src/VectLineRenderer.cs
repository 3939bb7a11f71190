using UnityEngine;

/// <summary>
/// Draws the outline with the LineRenderer on its object, added if there is none.
/// </summary>
public class VectLineRenderer : MonoBehaviour {
	public Material material;

	[System.NonSerialized]
	public LineRenderer line;

	void Awake() {
		line = GetComponent<LineRenderer>();
		if (!line) {
			line = gameObject.AddComponent<LineRenderer>();
		}

		line.material = material;
	}
}
