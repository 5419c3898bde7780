/*
 * On every frame, in edit mode too, copies Content's sizeDelta onto this object's RectTransform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ContentResizer : MonoBehaviour {

	private RectTransform rectTransform;

	public RectTransform Content;

	private void Start () {
		this.rectTransform = this.GetComponent<RectTransform>();
	}

	private void Update () {
		this.rectTransform.sizeDelta = this.Content.sizeDelta;
	}
}
