/*
 * Over speedSec seconds, fades either the camera's background color or an Image's RGB from
 * originalColor to targetColor, keeping the Image's alpha. The timer's fraction is clamped at 1,
 * so the colour lands exactly on the target and the turned flag stops further updates. For
 * example, speedSec 2 at 0.5 s gives a 25% blend.
 */
using UnityEngine;
using UnityEngine.UI;

public class Camera_ColorChanger : MonoBehaviour
{
	[Header("Main Params")]
	public Camera cam;
	public bool targetIsImg;
	public Image spr;
	public Color originalColor;
	public Color targetColor;
	public float speedSec;
	float timer;
	
	Color curCol;
	
	bool turned;
	
	void Start()
	{
		if(!targetIsImg)
		{
			cam.backgroundColor = originalColor;
		} else {
			spr.color = originalColor;
		}
	}
	
	void Update()
	{
		if(!turned)
		{
			timer += Time.deltaTime;
			
			if(!targetIsImg)
			{
				cam.backgroundColor = Color.Lerp(originalColor, targetColor, Mathf.InverseLerp(0, speedSec, timer));
			} else {
				curCol = spr.color;
				curCol.r = Mathf.Lerp(originalColor.r, targetColor.r, Mathf.InverseLerp(0, speedSec, timer));
				curCol.g = Mathf.Lerp(originalColor.g, targetColor.g, Mathf.InverseLerp(0, speedSec, timer));
				curCol.b = Mathf.Lerp(originalColor.b, targetColor.b, Mathf.InverseLerp(0, speedSec, timer));
				spr.color = curCol;
			}
			
			if(!targetIsImg && cam.backgroundColor == targetColor)
			{
				cam.backgroundColor = targetColor;
				turned = true;
			} else if(targetIsImg) {
				if(spr.color.r == targetColor.r && spr.color.g == targetColor.g && spr.color.b == targetColor.b)
				{
					curCol = spr.color;
					curCol.r = targetColor.r;
					curCol.g = targetColor.g;
					curCol.b = targetColor.b;				
					spr.color = curCol;
					turned = true;
				}
			}
		}
	}
}
