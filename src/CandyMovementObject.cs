// A copy of a candy flying to its target counter in the GUI.
using System.Collections;
using UnityEngine;

public class CandyMovementObject : MonoBehaviour
{
    public float speed = 2000f;

    public void InitMovement(CandyObject candy, CandyMovementTarget target, ItemKind itemKind, ColorKind colorKind)
    {
        // The flight runs as a coroutine on this object.
        StartCoroutine(Fly(target));
    }

    /// <summary>
    /// Moves at speed units per second until exactly on the target, then adds one to its count and
    /// destroys itself. A target destroyed mid-flight ends the flight with no count.
    /// </summary>
    IEnumerator Fly(CandyMovementTarget target)
    {
        while (target != null && !transform.position.Equals(target.transform.position))
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
            yield return null;
        }
        if (target != null)
        {
            target.IncCollected(1);
        }
        Destroy(gameObject);
    }
}
