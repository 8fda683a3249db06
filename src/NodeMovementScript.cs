/*
 * Moves an object along an array of node objects while spinning it. Start waits out the pause and
 * then loops MoveCycle through the nodes in order, wrapping to the first. Activate or
 * MoveToSpecifiedNode sends it to one node once. Both paths snap onto the node once within 0.1
 * units, record it as current and call the optional reachedNode callback.
 */
using UnityEngine;
using System.Collections;

public class NodeMovementScript : MonoBehaviour {

    public delegate void DestinationReached( );
    DestinationReached reachedNode;

    public GameObject[] nodes;

    public int nextNodeIndex;
    /// <summary>
    /// Stays at -1 until the first node is reached.
    /// </summary>
    int currentNode = -1;

    public float speed = 5f;

    public bool moveOnPlay = true;

	// Use this for initialization
	void Start ()
    {
	    if(nodes.Length > 0 && moveOnPlay)
        {
            StartCoroutine(WaitForUnpause());
            
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Spins about its own z axis at 600 degrees per second, independent of the node movement.
        transform.RotateAround(transform.position, Vector3.forward, 600 * Time.deltaTime);
    }

    IEnumerator MoveCycle()
    {
        while(Vector2.Distance(transform.position, nodes[nextNodeIndex].transform.position) > 0.1f)
        {
            // Assigning the Vector2 result to position sets z to 0.
            transform.position = Vector2.MoveTowards(transform.position, nodes[nextNodeIndex].transform.position, speed * Time.deltaTime);
            yield return null;
        }
        transform.position = nodes[nextNodeIndex].transform.position;
        currentNode = nextNodeIndex;

        if (reachedNode != null)
        {
            reachedNode();
        }

        NextNodeInCycle();
        // Each lap starts a fresh MoveCycle as this one finishes, so the cycle repeats until the
        // coroutines are stopped.
        StartCoroutine(MoveCycle());
    }

    IEnumerator MoveTowardsNode(int next)
    {
        while (Vector2.Distance(transform.position, nodes[next].transform.position) > 0.1f)
        {
            transform.position = Vector2.MoveTowards(transform.position, nodes[next].transform.position, speed * Time.deltaTime);
            yield return null;
        }
        
        transform.position = nodes[next].transform.position;
        
        currentNode = next;

        if (reachedNode != null)
        {
            reachedNode();
        }
    }

    public void NextNodeInCycle()
    {
        int next = nextNodeIndex + 1;
        // For example, with three nodes, index 2 wraps to 0.
        if (next > nodes.Length - 1)
        {
            nextNodeIndex = 0; //Go back to beginning of Cycle
        }
        else
        {
            nextNodeIndex = next; //Next Node
        }
    }

    IEnumerator WaitForUnpause()
    {
        while (GameManagerScript.paused)
        {
            yield return null;
        }
        if(nodes.Length > 0)
            StartCoroutine(MoveCycle());
    }

    public void MoveToSpecifiedNode(int n)
    {
        nextNodeIndex = n;
        StartCoroutine(MoveTowardsNode(n));
    }

    public void Activate(int n, DestinationReached f)
    {
        if(f != null)
        {
            // A null callback keeps the previous one.
            reachedNode = f;
        }
        MoveToSpecifiedNode(n);
    }

    public int GetCurrentNode()
    {
        return currentNode;
    }
}
