/*
 * Drifts a leaf sprite left and down in local space while turning it toward a wandering angle,
 * then fades it near the end of lifeTime and destroys it. Each random-length segment picks a new
 * extra wind speed, fall speed and target angle.
 */
using UnityEngine;

public class FallenLeaf : MonoBehaviour
{
    public float lifeTime;
    public float minAnimPartTime, maxAnimPartTime;
    float curAnimTimer;
    public float curWindSpeed;
    public float windSpeedOffset;
    float curWindSpeedOffset;
    float ltstWindSpeed;
    public float maxMass;
    float curMass;
    public float angleIncRatio;
    float curAngle;
    float curRotDir;
    public float rotSpeedOffset;
    public float startFadeSec;
    float curDelta;
    Color col;
    Vector3 v3;
    Transform _tra;
    SpriteRenderer _spr;

    // Use this for initialization
    void Start ( )
    {
        _tra = transform;
        _spr = GetComponent<SpriteRenderer>();
        curRotDir = 1;
    }

    // Update is called once per frame
    void Update ( )
    {
        curDelta = Time.deltaTime;
        lifeTime -= curDelta;

        if( lifeTime <= 0 )
        {
            Destroy( gameObject );
        }
        else if( lifeTime <= startFadeSec )
        {
            col = _spr.color;
            // Alpha falls from 1 to 0 over the last startFadeSec; with startFadeSec 2 and 0.5 s
            // left, it is 0.25.
            col.a = Mathf.InverseLerp( 0, startFadeSec, lifeTime );
            _spr.color = col;
        }

        curAnimTimer -= curDelta;

        if( curAnimTimer <= 0 )
        {
            curAnimTimer = Random.Range( minAnimPartTime, maxAnimPartTime );
            ltstWindSpeed = curWindSpeed;

            curWindSpeedOffset = Random.Range( 0, windSpeedOffset );

            curMass = Random.Range( 0, maxMass );

            // A random walk: each segment adds up to plus or minus angleIncRatio degrees to the
            // previous target.
            curAngle += Random.Range( -angleIncRatio, angleIncRatio );

            if( ltstWindSpeed < curWindSpeed )
            {
                curRotDir = 1;
            }
            else
            {
                curRotDir = -1;
            }
        }

        v3 = _tra.localPosition;
        // Example: curWindSpeed 1, offset 0.3, curMass 0.5 and a 0.02 s frame move the leaf 0.026
        // left and 0.01 down.
        v3.x -= (curWindSpeed + curWindSpeedOffset) * curDelta;
        v3.y -= curMass * curDelta;

        _tra.localPosition = v3;

        v3 = _tra.eulerAngles;
        // Turns by curWindSpeed * rotSpeedOffset degrees a second.
        v3.z = Mathf.MoveTowardsAngle( v3.z, curAngle, curWindSpeed * rotSpeedOffset * curDelta );
        _tra.eulerAngles = v3;
    }
}
