/*
 * Turns groups of renderers on or off together. text and sprite pick the MeshRenderers or
 * SpriteRenderers on this object, while chi_text and chi_sprite take those found with
 * GetComponentsInChildren. The switch can happen at Start, after a delay counted from the first
 * Update, or through the public TurnOn and TurnOff.
 */
using UnityEngine;

public class Evnt_TurnOnEverythings : MonoBehaviour
{
    [Header( "Main Stats" )]
    public bool text;
    public bool chi_text, sprite, chi_sprite;

    [Header( "Optional Stats" )]
    public bool turnOnStart, turnOffStart;
    public float turnOnAfterTimer;
    float toTimer;
    public float turnOffAfterTimer;
    float tfTimer;



    // Use this for initialization
    void Start ( )
    {
        // turnOnStart wins if both start flags are set.
        if( turnOnStart )
        {
            TurnOn();
        }
        else if( turnOffStart )
        {
            TurnOff();
        }
    }
	
    // Update is called once per frame
    void Update ( )
    {
        // The off delay is an else branch, so it starts counting only after the on delay has
        // fired. With turnOnAfterTimer 2 and turnOffAfterTimer 3, the renderers go on at about 2 s
        // and off at about 5 s.
        if( turnOnAfterTimer > 0 && toTimer < turnOnAfterTimer )
        {
            toTimer += Time.deltaTime;

            if( toTimer >= turnOnAfterTimer )
            {
                TurnOn();
            }
        }
        else if( turnOffAfterTimer > 0 && tfTimer < turnOffAfterTimer )
        {
            tfTimer += Time.deltaTime;

            if( tfTimer >= turnOffAfterTimer )
            {
                TurnOff();
            }
        }
    }

    public void TurnOn ( )
    {
        if( text )
        {
            MeshRenderer[] txts = GetComponents<MeshRenderer>();

            foreach( MeshRenderer t in txts )
            {
                t.enabled = true;
            }
        }

        if( chi_text )
        {
            // GetComponentsInChildren includes this object's own renderers and skips inactive
            // children. The lists are fetched on every call, so renderers added later are
            // included.
            MeshRenderer[] chi_txts = GetComponentsInChildren<MeshRenderer>();

            foreach( MeshRenderer t in chi_txts )
            {
                t.enabled = true;
            }
        }

        if( sprite )
        {
            SpriteRenderer[] sprs = GetComponents<SpriteRenderer>( );

            foreach( SpriteRenderer t in sprs )
            {
                t.enabled = true;
            }
        }

        if( chi_sprite )
        {
            SpriteRenderer[] chi_sprs = GetComponentsInChildren<SpriteRenderer>( );

            foreach( SpriteRenderer t in chi_sprs )
            {
                t.enabled = true;
            }
        }
    }

    public void TurnOff ( )
    {
        if( text )
        {
            MeshRenderer[] txts = GetComponents<MeshRenderer>();

            foreach( MeshRenderer t in txts )
            {
                t.enabled = false;
            }
        }

        if( chi_text )
        {
            MeshRenderer[] chi_txts = GetComponentsInChildren<MeshRenderer>();

            foreach( MeshRenderer t in chi_txts )
            {
                t.enabled = false;
            }
        }

        if( sprite )
        {
            SpriteRenderer[] sprs = GetComponents<SpriteRenderer>( );

            foreach( SpriteRenderer t in sprs )
            {
                t.enabled = false;
            }
        }

        if( chi_sprite )
        {
            SpriteRenderer[] chi_sprs = GetComponentsInChildren<SpriteRenderer>( );

            foreach( SpriteRenderer t in chi_sprs )
            {
                t.enabled = false;
            }
        }
    }
}
