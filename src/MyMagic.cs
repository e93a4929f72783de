/*
 * After MapMagic reports a finished terrain, waits a tenth of a second, collects the mesh
 * renderers under that terrain whose parent is tagged "Work", and merges them through the scene's
 * RuntimeMeshBatcherController. The merged object is then parented under that terrain. The event
 * subscription follows the component's enabled state, and disabling it also stops any pending
 * merge.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MyMagic : MonoBehaviour
{
    public bool ontime;
    public RuntimeMeshBatcherController run;
    public void OnEnable()
    {
        MapMagic.MapMagic.OnGenerateCompleted += check;
    }
    public void OnDisable()
    {
        MapMagic.MapMagic.OnGenerateCompleted -= check;
        // Stopping by name works here because check starts the coroutine by the same name.
        StopCoroutine("after");
    }
    public void check(Terrain ter)
    {
        if (ontime == false)
        {
            ontime = true;
        }
        if (gameObject.activeSelf)
            StartCoroutine("after", ter);
    }
    public IEnumerator after(Terrain ter)
    {
        yield return new WaitForSeconds(0.1f);
        List<MeshRenderer> renderers = ter.transform.GetComponentsInChildren<MeshRenderer>().ToList();
        run = FindObjectOfType<RuntimeMeshBatcherController>();
        List<GameObject> work = new List<GameObject>();
        foreach (MeshRenderer renderer in renderers)
        {
            if (renderer.transform.parent.tag == "Work")
            {
                work.Add(renderer.gameObject);
            }
        }
        // If no renderer has a "Work"-tagged parent, no combine call is made.
        if (work.Count != 0)
        {
            GameObject combined = run.CombineMeshes(work.ToArray());
            combined.transform.SetParent(ter.transform);
        }
    }
    void Start() {

    }

    void Update()
    {
        
    }
}
