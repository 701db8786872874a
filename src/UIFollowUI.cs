/*
 * Keeps this UI element at another UI element's position plus an offset, clamped so the rect and a
 * margin stay on screen. Offset, size and margin are scaled by screen height over the canvas
 * scaler's reference height.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFollowUI : MonoBehaviour
{
	public Transform uiObject;
	public float margin = 10;
	public Vector2 offset;

	CanvasScaler scaler;

	public Vector3 Anchor => uiObject.position;

	float offsetX => offset.x * factor;
	float offsetY => offset.y * factor;

	RectTransform rectTransform;
	float minX => factor * rectTransform.sizeDelta.x / 2 + ScaledMargin;
	float minY => factor * rectTransform.sizeDelta.y / 2 + ScaledMargin;
	float maxX => Screen.width - factor * rectTransform.sizeDelta.x / 2 - ScaledMargin;
	float maxY => Screen.height - factor * rectTransform.sizeDelta.y / 2 - ScaledMargin;

	/// <summary>
	/// On a 1080-pixel-high screen with a reference height of 540, the factor is 2, so a margin of
	/// 10 becomes 20 pixels.
	/// </summary>
	float factor => Screen.height / scaler.referenceResolution.y;
	float ScaledMargin => margin * factor;

	void Awake()
	{
		rectTransform = (RectTransform)transform;
		scaler = GetComponentInParent<CanvasScaler>();
	}

	private void LateUpdate()
	{
		Vector2 v = Anchor + new Vector3(offsetX, offsetY);
		transform.position = new Vector3(Mathf.Clamp(v.x, minX, maxX), Mathf.Clamp(v.y, minY, maxY));
	}
}
