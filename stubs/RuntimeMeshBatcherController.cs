// Stand-in for the mesh batcher's controller: merges no mesh data; the new object stands for the
// merged mesh, with the given objects moved under it.
using UnityEngine;

public class RuntimeMeshBatcherController : MonoBehaviour
{
    public GameObject CombineMeshes(GameObject[] objects)
    {
        var combined = new GameObject("Combined Mesh");
        foreach (var o in objects) o.transform.SetParent(combined.transform);
        return combined;
    }
}
