/*
 * Singleton component: Awake stores the latest instance in me, iam is a public slot that other
 * code reads, and proche makes a linear scan for the nearest object.
 */
using System.Collections.Generic;
using UnityEngine;

public class easy : MonoBehaviour
{
    public static easy me { get; private set; }
    public GameObject iam;

    private void Awake()
    {
        me = this;
    }

    // The object of list nearest to position; null for an empty list.
    public GameObject proche(List<GameObject> list, Vector3 position)
    {
        GameObject best = null;
        foreach (GameObject a in list)
        {
            // The strict less-than keeps the earlier object on a tie; each step also recomputes
            // the current best's distance.
            if (best == null || Vector3.Distance(a.transform.position, position) < Vector3.Distance(best.transform.position, position))
            {
                best = a;
            }
        }
        return best;
    }
}
