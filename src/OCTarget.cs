/*
 * Serializable lists of objects to enable, delete or toggle colliders on, plus a recolour, a speed
 * and a camera size.
 */
using UnityEngine;

[System.Serializable]
public class OCTarget
{
	public GameObject[] turnOn;
	public GameObject[] delete;
	public GameObject[] colliderOn;
	public GameObject[] colliderOff;
	public Color changeColor;
	public SpriteRenderer[] changeColorTargets;
	public float spidieSpeed;
	public float cameraSize;
}
