/*
 * Applies the configured sorting layer and order to a skinned mesh renderer at start, in edit mode
 * as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DMSortingLayer : MonoBehaviour {
	public string SortingLayerName;
	public int SortingOrder;
	// Use this for initialization
	void Start() {
		SkinnedMeshRenderer renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		if(renderer) {
			renderer.sortingLayerName = SortingLayerName;
			renderer.sortingOrder = SortingOrder;
		}
	}
}
