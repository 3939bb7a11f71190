using UnityEngine;

public class Racer : MonoBehaviour {
	public ControlState controls = new ControlState();

	public GameObject spawnBurstPrefab;

	public void CreateFXPSpawnBurst() {
		Instantiate(spawnBurstPrefab, transform.position, transform.rotation);
	}

	/// <summary>
	/// Moves and turns the racer; its speed goes on along the new heading.
	/// </summary>
	public void TeleportRacer(Vector3 position, Quaternion rotation) {
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.velocity = rotation * Vector3.up * rb.velocity.magnitude;

		transform.position = position;
		transform.rotation = rotation;
	}
}
