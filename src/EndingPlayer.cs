/*
 * Plays the ending. TurnOn freezes the player character and starts the timers. Update then changes
 * the atmosphere once the start delay ends, and shows each camera shot in scenes with a fade in, a
 * hold, a fade out and a gap. The ending track starts after its own delay. After the last shot it
 * waits for any key, fades out, stops the track and ends the game after sceneSepaSec. gmc is set
 * only in TurnOn, so TurnOn must run before the sequence can advance.
 */
using UnityEngine;

public class EndingPlayer : MonoBehaviour
{
    [Header( "Main Stats" )]
    public Vector3[] scenes;
    /// <summary>
    /// Orthographic size per shot, indexed like scenes, so it needs at least as many entries.
    /// </summary>
    public float[] sceneCamSize;
    int curScene;
    public float sceneStartSec;
    float startTimer;
    public float sceneWaitSec;
    float waitTimer;
    public float sceneSepaSec;
    float sepaTimer;
    public float fadeOutSec, fadeInSec;

    [Header( "Spidie moving stats" )]
    public Spidie_Mover spm;
    public Spidie_Animator spa;
    public Spidie_Stopper sps;

    [Header( "Atmo Stats" )]
    public Pt_AtmoChanger changeAtmo;
    public int targetAtmoId;
    public Spk_Ambient changeAmb;

    [Header( "Track" )]
    public AudioClip endingTrack;
    public float trackVolume;
    public float trackStartSec;
    float trackTimer;
    bool turnedOn;

    [Header( "Short Cuts" )]
    public Transform camTra;
    GameController gmc;
    [Header( "Short Cuts" )]
    public bool debug_turnOn;

    // Use this for initialization
    void Start ( )
    {
	
    }

    // Update is called once per frame
    void Update ( )
    {
        if( turnedOn && startTimer <= 0 )
        {
            // Both timers at 0 or below means the previous shot has finished its hold and gap.
            if( waitTimer <= 0 && sepaTimer <= 0 )
            {
                if( scenes != null && scenes.Length > curScene )
                {
                    camTra.position = scenes[curScene];
                    camTra.GetComponent<CameraController>().lookAt = false;
                    camTra.GetComponent<Camera>().orthographicSize = sceneCamSize[curScene];

                    ++curScene;
                    gmc.FadeIn( fadeInSec );

                    // The last shot gets no hold timer, so later frames fall through to the key
                    // check. Example: with three scenes, shots 0 and 1 each get sceneWaitSec and
                    // then sceneSepaSec, and shot 2 stays until a key is pressed.
                    if( scenes.Length > curScene )
                    {
                        waitTimer = sceneWaitSec;
                    }
                }
                else if( Input.anyKey )
                {
                    gmc.FadeOut( fadeOutSec );
                    turnedOn = false;

                    if( FindObjectOfType<TrackPlayer>() )
                    {
                        FindObjectOfType<TrackPlayer>().StopTrack( true );
                    }
                    // Called by name, so renaming GameEnd breaks this delayed call.
                    Invoke( "GameEnd", sceneSepaSec );
                }
            }
            else if( waitTimer > 0 && sepaTimer <= 0 )
            {
                waitTimer -= Time.deltaTime;

                if( waitTimer <= 0 )
                {
                    gmc.FadeOut( fadeOutSec );
                    sepaTimer = sceneSepaSec;
                }
            }
            else if( sepaTimer > 0 )
            {
                sepaTimer -= Time.deltaTime;
            }
        }


        if( startTimer > 0 )
        {
            startTimer -= Time.deltaTime;

            // Runs only in the frame the delay ends, so the atmosphere changes happen once. The
            // scene block already ran earlier in this Update, so the first shot appears the next
            // frame.
            if( startTimer <= 0 )
            {
                if( changeAtmo != null )
                {
                    changeAtmo.pt2_linkToAmb = false;
                    changeAtmo.ChangeAtmo( targetAtmoId );
                }
                if( changeAmb != null )
                {
                    changeAmb.ReturnToOriAmb();
                }
                if( FindObjectOfType<Spk_Ambient>() )
                {
                    FindObjectOfType<Spk_Ambient>().playBirdSongs = true;
                }
            }
        }

        if( turnedOn && trackTimer >= 0 )
        {
            trackTimer -= Time.deltaTime;
            // PlayTrack runs in the frame the countdown reaches 0 or below.
            if( trackTimer <= 0 )
            {
                if( FindObjectOfType<Spk_Track>() )
                {
                    FindObjectOfType<Spk_Track>().PlayTrack( endingTrack, trackVolume );
                }
            }
        }
    }

    public void TurnOn ( )
    {
        startTimer = sceneStartSec;
        curScene = 0;
        waitTimer = 0;
        trackTimer = trackStartSec;

        // A kinematic body, zero speed and both canMove flags hold the character still for the
        // ending.
        spm.GetComponent<Rigidbody2D>().isKinematic = true;
        sps.TurnOff();
        spm.movingSpeed = 0;
        spm.canMove = false;
        spa.canMove = false;

        gmc = FindObjectOfType<GameController>();

        turnedOn = true;
    }

    void GameEnd ( )
    {
        gmc.ExitGame( 0 );
    }
}
