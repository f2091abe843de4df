// Stand-in for the PolyNav path-finding asset (not the real one): a small working replacement
// with no path-finding. While enabled, the agent moves straight toward its destination at
// maxSpeed units per second and stops there.
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 100f;

    private Vector2 destination;
    private bool hasDestination;

    public void SetDestination(Vector2 goal)
    {
        destination = goal;
        hasDestination = true;
    }

    private void Update()
    {
        if (!hasDestination)
        {
            return;
        }
        Vector3 position = transform.position;
        Vector2 next = Vector2.MoveTowards(new Vector2(position.x, position.y), destination, maxSpeed * Time.deltaTime);
        transform.position = new Vector3(next.x, next.y, position.z);
        if (next.x == destination.x && next.y == destination.y)
        {
            hasDestination = false;
        }
    }
}
