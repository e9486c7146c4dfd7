// Stand-in for NGUI's NGUITools: adding children from prefabs, activating and destroying objects, the clipboard.
using UnityEngine;

public static class NGUITools
{
	public static string clipboard { get; set; }

	// Clones the prefab under the parent at its origin with unit scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Place(go, parent);
		return go;
	}

	static void Place(GameObject go, GameObject parent)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
	}

	// Activating also activates the children when none of them is active (the older nested scheme).
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i)
			Activate(t.GetChild(i));
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	// Activates or deactivates the children, leaving the object itself as it is.
	public static void SetActiveChildren(GameObject go, bool state)
	{
		for (int i = 0; i < go.transform.childCount; ++i) go.transform.GetChild(i).gameObject.SetActive(state);
	}

	public static void Destroy(Object obj)
	{
		if (obj != null) Object.Destroy(obj);
	}
}
