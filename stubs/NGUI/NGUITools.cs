// Stands in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("GameObject");
		if (parent != null)
		{
			// This stub keeps the prefab's local position and scale. NGUI resets them and gives
			// the child its parent's layer.
			Vector3 pos = go.transform.localPosition;
			Vector3 scale = go.transform.localScale;
			go.transform.parent = parent.transform;
			go.transform.localPosition = pos;
			go.transform.localScale = scale;
		}
		return go;
	}
}
