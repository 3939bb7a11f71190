/*
 * Drives a wall piece that spins from the moment it wakes and breaks apart on first contact. Awake
 * disables the EdgeCollider2D on each direct child and sets the body's angular velocity, either
 * from the inspector value or at random. The first collision starts a coroutine that toggles every
 * child MeshRenderer on and off each frame for about 0.6 seconds, then destroys the wall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollapseWall : MonoBehaviour
{
    [Tooltip("overrides the initial. between -90 and 90")]
    public bool randomVelocity;
    public float initialVelocity;
    /// <summary>
    /// Set when the collapse starts, so later collisions do not start a second coroutine.
    /// </summary>
    bool dying;

    public void Awake()
    {
        DisableEdgeColliders();
        SetInitialVelocity();
    }


    void SetInitialVelocity()
    {
        var rb = GetComponent<Rigidbody2D>();
        if(randomVelocity)
        {
            // Degrees per second, drawn from minus 90 to 90 and ignoring initialVelocity.
            rb.angularVelocity = UnityEngine.Random.Range(-90f, 90f);
        }
        else
        {
            rb.angularVelocity = initialVelocity;
        }
    }

    void DisableEdgeColliders()
    {
        foreach (var child in transform.GetChildren())
        {
            var ec = child.GetComponent<EdgeCollider2D>();
            if(ec)
            {
                ec.enabled = false;
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!dying) StartCoroutine(Die());
    }

    IEnumerator Die()
    {
        dying = true;
        float t = 0.6f;
        List<MeshRenderer> childRenderers = new List<MeshRenderer>();
        foreach (var child in transform.GetChildren())
        {
            var mr = child.GetComponent<MeshRenderer>();
            if(mr)
            {
                childRenderers.Add(mr);
            }
        }

        // Each frame flips visibility, so the pieces blink until the 0.6 seconds of deltaTime run
        // out.
        while(t > 0)
        {
            foreach (var child in childRenderers)
            {
                child.enabled = !child.enabled;
            }
            t -= Time.deltaTime;
            yield return null;
        }
        Destroy(this.gameObject);
    }

}
