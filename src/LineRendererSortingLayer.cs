/*
 * Applies the configured sorting layer name and order to this object's TrailRenderer at Start.
 */
using UnityEngine;

public class LineRendererSortingLayer : MonoBehaviour {
	public string _LayerName;
	public int _orderInLayer;

	// Use this for initialization
	void Start () {
		GetComponent<TrailRenderer> ().sortingLayerName = _LayerName;
		GetComponent<TrailRenderer> ().sortingOrder = _orderInLayer;
	}
}
