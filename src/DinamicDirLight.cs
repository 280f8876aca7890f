/*
 * Sets a light's intensity from a target's x position between leftPos and rightPos, either peaking
 * at middlePos or held at maxIntensity; outside that range the intensity keeps its last value.
 */
using UnityEngine;

public class DinamicDirLight : MonoBehaviour
{
    public enum Mode
    {
        point, flat
    }

    public Mode mode;
    public Light dirLight;
    public Transform target;
    public float leftPos, middlePos, rightPos;
    public float maxIntensity;
    public bool debug_drawLitArea;

    // Use this for initialization
    void Start ( )
    {
	
    }

    // Update is called once per frame
    void Update ( )
    {
        if( mode == Mode.point && target.position.x >= leftPos && target.position.x <= rightPos )
        {
            if( target.position.x <= middlePos )
            {
                // Rises linearly from 0 at leftPos; with leftPos 0, middlePos 10 and maxIntensity
                // 2, x 5 gives 1.
                dirLight.intensity = Mathf.Lerp( 0, maxIntensity, Mathf.InverseLerp( leftPos, middlePos, target.position.x ) );
            }
            else
            {
                // Mirrored from rightPos; with rightPos 30 and middlePos 10, x 20 gives half of
                // maxIntensity.
                dirLight.intensity = Mathf.Lerp( 0, maxIntensity, Mathf.InverseLerp( rightPos, middlePos, target.position.x ) );
            }
        }
        else if( mode == Mode.flat && target.position.x <= rightPos && target.position.x >= leftPos )
        {
            dirLight.intensity = maxIntensity;
        }

        if( debug_drawLitArea )
        {
            Vector2 l, r;
            l = r = transform.position;

            l.x = leftPos;
            r.x = rightPos;

            Debug.DrawLine( l, r, Color.yellow );
        }
    }
}
