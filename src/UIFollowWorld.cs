/*
 * Places this UI element at the screen point of a world object, or of worldPosition when no object
 * is set, plus an offset. The result is clamped so the rect and a scaled margin stay on screen.
 * Unlike the margin, the offset and rect size are used in raw pixels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFollowWorld : MonoBehaviour
{
	public Vector3 worldPosition;
	public Transform worldObject;
	public float margin = 10;
	public Vector2 offset;

	RectTransform rectTransform;
	CanvasScaler scaler;

	public Vector3 Anchor
	{
		get
		{
			if (!worldObject)
				return worldPosition;
			return worldObject.position;
		}
	}

	float ScaledMargin => margin * factor;
	float minX => rectTransform.sizeDelta.x / 2 + ScaledMargin;
	float minY => rectTransform.sizeDelta.y / 2 + ScaledMargin;
	float maxX => Screen.width - rectTransform.sizeDelta.x / 2 - ScaledMargin;
	float maxY => Screen.height - rectTransform.sizeDelta.y / 2 - ScaledMargin;

	float factor => Screen.height / scaler.referenceResolution.y;

	void Awake()
	{
		rectTransform = (RectTransform)transform;
		scaler = GetComponentInParent<CanvasScaler>();
	}

	private void LateUpdate()
	{
		Vector2 v = (Vector2)Camera.main.WorldToScreenPoint(Anchor) + offset;
		transform.position = new Vector3(Mathf.Clamp(v.x, minX, maxX), Mathf.Clamp(v.y, minY, maxY));
	}
}
