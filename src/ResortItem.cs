/*
 * Resort stacks the active children downward. Each one is placed at y equal to minus the summed
 * heights of the active children above it, and inactive children take no space.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResortItem : MonoBehaviour {
	void Start () {
	}

	public void Resort() {
		float h = 0;

		foreach(Transform _child in transform) {
			if(!_child.gameObject.activeSelf) {
				continue;
			}

			_child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0 , -h);
			h += _child.GetComponent<RectTransform>().sizeDelta.y;
		}
	}

	void Update () {
	}
}
