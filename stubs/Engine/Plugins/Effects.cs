// Stand-in for the Detonator and Exploder effect plug-ins: explosions are only logged (nothing is drawn here); ExploderUtils does its plain object work.
using UnityEngine;

public class Detonator : MonoBehaviour
{
    public void Explode() { Debug.Log("Detonator " + name + " explodes"); }
}

public class ExploderObject : MonoBehaviour
{
    public void Explode() { Debug.Log("Exploder " + name + " explodes at " + transform.position); }
}

public static class ExploderUtils
{
    public static void SetActive(GameObject obj, bool status) { obj.SetActive(status); }

    public static Vector3 GetCentroid(GameObject obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
        if (renderers.Length == 0)
            return obj.transform.position;
        Vector3 sum = Vector3.zero;
        foreach (var r in renderers)
            sum = sum + r.transform.position;
        return sum * (1f / renderers.Length);
    }
}
