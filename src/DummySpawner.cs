/*
 * Spawns count copies of a prefab, one every spawnDelay seconds, 80 units behind the player along
 * its up axis, at a random depth, under the player's parent. Two frames after a copy appears it is
 * given five times the player's current velocity. A count of zero spawns nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummySpawner : MonoBehaviour
{
    public GameObject prefab;
    public int count = 20;
    public float spawnDelay = 1;


    void Trigger()
    {
        Begin();
    }


    void Begin()
    {
        StartCoroutine(SpawnDummies(count));
    }

    IEnumerator SpawnDummies(int count)
    {
        for (int i = 0; i < count; i++)
        {
            StartCoroutine(SpawnDummy());
            // Each dummy runs its own coroutine, so the delay only spaces out the spawns.
            yield return new WaitForSeconds(spawnDelay);
        }
    }

    IEnumerator SpawnDummy()
    {
        GameObject p = GameManager.instance.player;
        var newPos = p.transform.position - p.transform.up * 80f;
        newPos.z = Random.Range(-10f, 20f);
        var go = Instantiate(prefab, newPos, p.transform.rotation);
        go.transform.parent = p.transform.parent;

        // Velocity is assigned only after two frames have passed.
        yield return null;
        yield return null;
        go.GetComponent<Rigidbody2D>().velocity = p.GetComponent<Rigidbody2D>().velocity * 5;

    }
}
