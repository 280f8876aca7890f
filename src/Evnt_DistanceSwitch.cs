/*
 * Watches the distance from this object to targetTrans and, once it is within targetDistance, acts
 * on targetEvent as mode says: it sends a named message, or turns its Animator or Collider2D on or
 * off. OnlyOnce acts a single time. Distance acts on entering range and does the opposite on
 * leaving, so the effect follows the target in and out. When checkWatings is enabled, the entering
 * action waits until the target has spent enough time in range. sent records whether the forward
 * action is currently applied.
 */
using UnityEngine;

public class Evnt_DistanceSwitch : MonoBehaviour
{
    public enum Mode
    {
        TurnOnMethod, TurnOffMethod, TurnOnAnimator, TurnOffAnimator, TurnOnCollider, TurnOffCollider
    }

    public enum SwitchType
    {
        OnlyOnce, Distance
    }

    public Transform targetTrans;
    public GameObject targetEvent;
    public float targetDistance;
    public Mode mode;
    public SwitchType switchType;
    /// <summary>
    /// Method names sent to targetEvent; Switch(false) swaps them to undo the forward action.
    /// </summary>
    public string messageOn = "TurnOn", messageOff = "TurnOff";
    /// <summary>
    /// Only its enabled flag and timeSec are read here: when enabled, an entering action runs only
    /// after timeSec seconds in range in total.
    /// </summary>
    public DSwitchOpTime checkWatings;
    /// <summary>
    /// Time spent in range toward checkWatings.timeSec. It is not cleared when the target leaves,
    /// so separate stays add up; Distance mode clears it only after firing.
    /// </summary>
    float ctTimer;
    Transform _tra;

    public bool sent
    {
        get;
        private set;
    }

    // Use this for initialization
    void Start ( )
    {
        if( targetTrans == null )
        {
            Debug.Log( "targetTrans is null. (" + name + ")" );
            GetComponent<Evnt_DistanceSwitch>().enabled = false;
        }

        if( targetEvent == null )
        {
            Debug.Log( "targetEvent is null. (" + name + ")" );
            GetComponent<Evnt_DistanceSwitch>().enabled = false;
        }

        _tra = transform;
    }

    // Update is called once per frame
    void Update ( )
    {
        // Disabling stops later frames only, so this frame returns at once.
        if( targetTrans == null )
        {
            Debug.Log( "targetTrans is null. (" + name + ")" );
            GetComponent<Evnt_DistanceSwitch>().enabled = false;
            return;
        }

        if( targetEvent == null )
        {
            Debug.Log( "targetEvent is null. (" + name + ")" );
            GetComponent<Evnt_DistanceSwitch>().enabled = false;
            return;
        }

        if( switchType == SwitchType.OnlyOnce )
        {
            // In this mode sent never returns to false, so nothing more happens once the action
            // has fired.
            if( !sent
                && Vector2.Distance( targetTrans.position, _tra.position ) <= targetDistance && !checkWatings.enabled )
            {
                Switch();
                sent = true;
            }
            else if( !sent
                && Vector2.Distance( targetTrans.position, _tra.position ) <= targetDistance && checkWatings.enabled )
            {
                ctTimer += Time.deltaTime;

                // Example: with timeSec 2, a 1.5 s stay, a trip out of range and a 0.5 s return
                // fires, because ctTimer kept the first 1.5 s.
                if( ctTimer >= checkWatings.timeSec )
                {
                    Switch();
                    sent = true;
                }
            }
        }
        else if( switchType == SwitchType.Distance )
        {
            if( !sent
                && Vector2.Distance( targetTrans.position, _tra.position ) <= targetDistance && !checkWatings.enabled )
            {
                Switch( true );
                sent = true;
            }
            else if( sent
                     && Vector2.Distance( targetTrans.position, _tra.position ) > targetDistance && !checkWatings.enabled )
            {
                Switch( false );
                sent = false;
            }
            else if( !sent
                && Vector2.Distance( targetTrans.position, _tra.position ) <= targetDistance && checkWatings.enabled )
            {
                ctTimer += Time.deltaTime;

                if( ctTimer >= checkWatings.timeSec )
                {
                    Switch( true );
                    sent = true;
                    ctTimer = 0;
                }
            }
            else if( sent
                     && Vector2.Distance( targetTrans.position, _tra.position ) > targetDistance && checkWatings.enabled )
            {
                Switch( false );
                sent = false;
            }
        }
    }

    /// <summary>
    /// Forward action for mode; exactly one branch matches. SendMessage calls the named method on
    /// every component of targetEvent and, by default, logs an error if none has it.
    /// </summary>
    void Switch ( )
    {
        if( targetEvent != null )
        {
            if( mode == Mode.TurnOnMethod )
            {
                targetEvent.SendMessage( messageOn );
            }

            if( mode == Mode.TurnOffMethod )
            {
                targetEvent.SendMessage( messageOff );
            }

            if( mode == Mode.TurnOnAnimator )
            {
                // The Animator and Collider2D modes need that component on targetEvent.
                targetEvent.GetComponent<Animator>().enabled = true;
            }

            if( mode == Mode.TurnOffAnimator )
            {
                targetEvent.GetComponent<Animator>().enabled = false;
            }

            if( mode == Mode.TurnOnCollider )
            {
                targetEvent.GetComponent<Collider2D>().enabled = true;
            }

            if( mode == Mode.TurnOffCollider )
            {
                targetEvent.GetComponent<Collider2D>().enabled = false;
            }
        }
        else
        {
            Debug.Log( "TargetEvent is null. Check a component(" + name + ")." );
        }
    }

    /// <summary>
    /// Two-way form used by Distance mode: true does the same as Switch(), while false applies the
    /// opposite message or the opposite enabled state.
    /// </summary>
    void Switch ( bool enable )
    {
        if( targetEvent != null && enable )
        {
            if( mode == Mode.TurnOnMethod )
            {
                targetEvent.SendMessage( messageOn );
            }

            if( mode == Mode.TurnOffMethod )
            {
                targetEvent.SendMessage( messageOff );
            }

            if( mode == Mode.TurnOnAnimator )
            {
                targetEvent.GetComponent<Animator>().enabled = true;
            }

            if( mode == Mode.TurnOffAnimator )
            {
                targetEvent.GetComponent<Animator>().enabled = false;
            }

            if( mode == Mode.TurnOnCollider )
            {
                targetEvent.GetComponent<Collider2D>().enabled = true;
            }

            if( mode == Mode.TurnOffCollider )
            {
                targetEvent.GetComponent<Collider2D>().enabled = false;
            }
        }
        else if( targetEvent != null && !enable )
        {
            // Undoing TurnOnMethod sends messageOff, and undoing TurnOffMethod sends messageOn.
            if( mode == Mode.TurnOnMethod )
            {
                targetEvent.SendMessage( messageOff );
            }

            if( mode == Mode.TurnOffMethod )
            {
                targetEvent.SendMessage( messageOn );
            }

            if( mode == Mode.TurnOnAnimator )
            {
                targetEvent.GetComponent<Animator>().enabled = false;
            }

            if( mode == Mode.TurnOffAnimator )
            {
                targetEvent.GetComponent<Animator>().enabled = true;
            }

            if( mode == Mode.TurnOnCollider )
            {
                targetEvent.GetComponent<Collider2D>().enabled = false;
            }

            if( mode == Mode.TurnOffCollider )
            {
                targetEvent.GetComponent<Collider2D>().enabled = true;
            }
        }
        else
        {
            Debug.Log( "TargetEvent is null. Check a component(" + name + ")." );
        }
    }
}
