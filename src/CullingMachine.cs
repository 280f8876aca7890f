/*
 * Shows and hides groups of sprite renderers and shaker components by how close spidie is to each
 * group's leader point, checking every checkIntvlSec seconds rather than every frame. One index
 * ties together tar_leaders, tar_enabled, tar_ltstEnabled, tarSprites, tarWShakers and
 * tarGShakers, so those arrays must line up. Update and Reset write the wanted state into
 * tar_enabled, compare it with the last applied state, and call EnableTarget or DisableTarget only
 * where the two differ.
 */
using UnityEngine;

public class CullingMachine : MonoBehaviour
{
    public Vector2[] tar_leaders;
    public SpriteRenderer[][] tar_sprites;
    public Holder_SpriteRenderer[] tarSprites;
    public Wind_Shakable[][] tar_wShakers;
    public Holder_Wind_Shakable[] tarWShakers;
    public GrassShaker[][] tar_gShakers;
    public Holder_GrassShaker[] tarGShakers;
    public bool[] tar_enabled;
    /// <summary>
    /// State applied at the last check. If it starts false, a group that starts out of range is not
    /// disabled until it has been enabled and then left again.
    /// </summary>
    public bool[] tar_ltstEnabled;
    public float enableDist;
    public float checkIntvlSec;
    /// <summary>
    /// Countdown to the next check; it starts at 0, so the first Update checks at once.
    /// </summary>
    float cTimer;
    public Transform spidie;
    int i;

    // Use this for initialization
    void Start ( )
    {
	
    }

    // Update is called once per frame
    void Update ( )
    {
        cTimer -= Time.deltaTime;

        if( cTimer <= 0 )
        {
            i = 0;
            while( i < tar_leaders.Length )
            {
                // Distance is measured in the XY plane. Example: with enableDist 10, spidie at
                // (0,0) and a leader at (6,8), the distance is exactly 10, which counts as in
                // range.
                if( Vector2.Distance( spidie.position, tar_leaders[i] ) <= enableDist )
                {
                    tar_enabled[i] = true;
                }
                else
                {
                    tar_enabled[i] = false;
                }

                ++i;
            }

            i = 0;
            while( i < tar_enabled.Length )
            {
                // Act only on a change, so groups already in their wanted state are not touched
                // again on each check.
                if( tar_enabled[i] && !tar_ltstEnabled[i] )
                {
                    EnableTarget( i );
                }
                else if( !tar_enabled[i] && tar_ltstEnabled[i] )
                {
                    DisableTarget( i );
                }

                tar_ltstEnabled[i] = tar_enabled[i];
                ++i;
            }

            // Reloaded after the work, so with checkIntvlSec 0.5 a check runs about every half
            // second; 0 or less checks every frame.
            cTimer = checkIntvlSec;
        }
    }

    /// <summary>
    /// The shakers' audio sources are left alone here.
    /// </summary>
    public void EnableTarget ( int index )
    {
        int i = 0;

        for( ; i < tarSprites[index].values.Length; ++i )
        {
            tarSprites[index].values[i].enabled = true;
        }

        i = 0;
        for( ; i < tarWShakers[index].values.Length; ++i )
        {
            tarWShakers[index].values[i].enabled = true;
        }

        i = 0;
        for( ; i < tarGShakers[index].values.Length; ++i )
        {
            tarGShakers[index].values[i].enabled = true;
        }
    }

    public void DisableTarget ( int index )
    {
        int i = 0;

        for( ; i < tarSprites[index].values.Length; ++i )
        {
            tarSprites[index].values[i].enabled = false;
        }

        i = 0;
        for( ; i < tarWShakers[index].values.Length; ++i )
        {
            tarWShakers[index].values[i].enabled = false;

            // Audio on shakers is silenced when a group is hidden; each shaker turns its source back
            // on itself when it next plays.
            if( tarWShakers[index].values[i].GetComponent<AudioSource>() )
            {
                tarWShakers[index].values[i].GetComponent<AudioSource>().enabled = false;
            }
        }

        i = 0;
        for( ; i < tarGShakers[index].values.Length; ++i )
        {
            tarGShakers[index].values[i].enabled = false;

            if( tarGShakers[index].values[i].GetComponent<AudioSource>() )
            {
                tarGShakers[index].values[i].GetComponent<AudioSource>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Same check as Update, but run at once without waiting for or reloading cTimer, so the groups
    /// match spidie's position in this frame.
    /// </summary>
    public void Reset ( )
    {
        int i = 0;
        for( ; i < tar_leaders.Length; ++i )
        {
            if( Vector2.Distance( spidie.position, tar_leaders[i] ) <= enableDist )
            {
                tar_enabled[i] = true;
            }
            else
            {
                tar_enabled[i] = false;
            }
        }

        i = 0;
        for( ; i < tar_enabled.Length; ++i )
        {
            if( tar_enabled[i] && !tar_ltstEnabled[i] )
            {
                EnableTarget( i );
            }
            else if( !tar_enabled[i] && tar_ltstEnabled[i] )
            {
                DisableTarget( i );
            }

            tar_ltstEnabled[i] = tar_enabled[i];
        }
    }

    public void EnableAll ( )
    {
        int i = 0;
        // Loops by tar_leaders.Length, so every holder array needs at least that many entries.
        for( int j = 0; j < tar_leaders.Length; ++j )
        {
            i = 0;
            for( ;i < tarSprites[j].values.Length; ++i )
            {
                tarSprites[j].values[i].enabled = true;
            }

            i = 0;
            for( ;i < tarWShakers[j].values.Length; ++i )
            {
                tarWShakers[j].values[i].enabled = true;
            }

            i = 0;
            for( ;i < tarGShakers[j].values.Length; ++i )
            {
                tarGShakers[j].values[i].enabled = true;
            }

            // With both arrays true, the next check disables each group that is out of range
            // instead of leaving it on.
            tar_ltstEnabled[j] = tar_enabled[j] = true;
        }
    }
}
