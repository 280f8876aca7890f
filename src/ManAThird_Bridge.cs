/*
 * Forwards each of its four public calls unchanged to the ManAThird in man3.
 */
using UnityEngine;

public class ManAThird_Bridge : MonoBehaviour
{
	public ManAThird man3;

	void Start()
	{
	
	}

	void Update()
	{
	
	}

	public void RUCameraShake()
	{
		man3.RUCameraShake();
	}

	public void IDCameraShakeAWhile()
	{
		man3.IDCameraShakeAWhile();
	}

	public void RSCameraShake()
	{
		man3.RSCameraShake();
	}

	public void RSChangeSortingLayer()
	{
		man3.RSChangeSortingLayer();
	}


}
