/*
 * Shows or removes sprites depending on the current playthrough. In Start it reads
 * playthroughsCount from a GameController found in the scene and compares it with targetPt (pt0
 * with 0, pt1 with 1, pt2 with 2). On a match it enables sprites and disables turnOffSprites;
 * otherwise it destroys the GameObjects holding sprites.
 */
using UnityEngine;

public class Spidie_Tailor : MonoBehaviour {

	[Header("Main Params")]
	public SpriteRenderer[] sprites;
	public SpriteRenderer[] turnOffSprites;
	public enum TargetPt {pt0, pt1, pt2}; 
	public TargetPt targetPt = TargetPt.pt0;
	
	void Start () {
		GameController gc = FindObjectOfType<GameController>();
		
		if (targetPt == TargetPt.pt0 && gc.playthroughsCount == 0) {
			EnableSprites();
			TurnOffSprites();
		} else if (targetPt == TargetPt.pt0 && gc.playthroughsCount != 0) {
			DestroySprites();
		} else if (targetPt == TargetPt.pt1 && gc.playthroughsCount == 1) {
			EnableSprites();
			TurnOffSprites();
		} else if (targetPt == TargetPt.pt1 && gc.playthroughsCount != 1) {
			DestroySprites();
		} else if (targetPt == TargetPt.pt2 && gc.playthroughsCount == 2) {
			EnableSprites();
			TurnOffSprites();
		} else if (targetPt == TargetPt.pt2 && gc.playthroughsCount != 2) {
			DestroySprites();
		}
		
	}

	void EnableSprites () {
		for (int i=0; i<sprites.Length; i++) {
			if (sprites[i] != null) {
				sprites[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Accepts a null or empty turnOffSprites array, and null entries are skipped.
	/// </summary>
	void TurnOffSprites () {
		if (turnOffSprites != null && turnOffSprites.Length > 0) {
			for (int i=0; i<turnOffSprites.Length; i++) {
				if (turnOffSprites[i] != null) {
					turnOffSprites[i].enabled = false;
				}
			}
		}
	}

	void DestroySprites () {
		for (int i=0; i<sprites.Length; i++) {
			if (sprites[i] != null) {
				// Destroys the whole GameObject, not only the renderer.
				Destroy(sprites[i].gameObject);
			}
		}
	}

}
