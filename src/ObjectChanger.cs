/*
 * Applies a per-playthrough set of scene changes whenever ChangeStats is called. Start finds the
 * GameController by tag, and ChangeStats reads its playthroughsCount to pick pt0, pt1 or pt2 for
 * counts 0, 1 or 2. Any other count, or an unset entry, changes nothing. The chosen OCTarget's
 * lists drive TurnOn messages, destruction, collider toggles and sprite colors, while its speed
 * and size values overwrite fields on the assigned Spidie_Mover and CameraController.
 */
using UnityEngine;

public class ObjectChanger : MonoBehaviour {

    /// <summary>
    /// Each entry holds the changes for one playthrough count, and a null entry makes that
    /// playthrough a no-op.
    /// </summary>
    public OCTarget pt0;
    public OCTarget pt1;
    public OCTarget pt2;

    private GameController gmc;
    /// <summary>
    /// spm and camc are only read when the chosen entry has a positive speed or camera size.
    /// </summary>
    public Spidie_Mover spm;
    public CameraController camc;

    void Start()
    {
        // Start must run before ChangeStats so that gmc is set, and the scene needs an object
        // tagged GameController that carries a GameController component.
        gmc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
    }

    void Update()
    {
    }

    public void ChangeStats()
    {
        // Counts are matched exactly, so a count of 3 falls through every branch and nothing
        // happens.
        if(gmc.playthroughsCount == 0)
        {
            if(pt0 != null)
            {
                // A null list is skipped and an empty list loops zero times, so any category can
                // be left unset.
                if(pt0.turnOn != null)
                {
                    foreach(GameObject obj in pt0.turnOn)
                    {
                        // SendMessage calls TurnOn on every component of obj that defines it.
                        // ObjectEmitter's TurnOn, for example, sets emitterEnabled. By default
                        // Unity logs an error when no component receives the message.
                        obj.SendMessage("TurnOn");
                    }
                }

                if (pt0.delete != null)
                {
                    foreach (GameObject obj2 in pt0.delete)
                    {
                        // Destroy is deferred until the end of the frame, so an object listed here
                        // still gets the collider and color changes below in this same call.
                        Destroy(obj2.gameObject);
                    }
                }

                if (pt0.colliderOn != null)
                {
                    foreach (GameObject obj in pt0.colliderOn)
                    {
                        // Only the Collider2D components on obj itself are collected, not those on
                        // its children.
                        Collider2D[] colls = obj.GetComponents<Collider2D>();
                        foreach (Collider2D coll in colls)
                        {
                            coll.enabled = true;
                        }
                    }
                }

                // This runs after colliderOn, so an object listed in both ends up with its
                // colliders disabled.
                if (pt0.colliderOff != null)
                {
                    foreach (GameObject obj in pt0.colliderOff)
                    {
                        Collider2D[] colls = obj.GetComponents<Collider2D>();
                        foreach (Collider2D coll in colls)
                        {
                            coll.enabled = false;
                        }
                    }
                }

                if (pt0.changeColorTargets != null)
                {
                    foreach (SpriteRenderer sr in pt0.changeColorTargets)
                    {
                        // Every target gets the same single color from the entry.
                        sr.color = pt0.changeColor;
                    }
                }

                // Zero or a negative value means keep the current speed; a spidieSpeed of 0 leaves
                // movingSpeed untouched.
                if(pt0.spidieSpeed > 0)
                {
                    spm.movingSpeed = pt0.spidieSpeed;
                }

                if(pt0.cameraSize > 0)
                {
                    // Both the stored oriSize and the live orthographicSize are written, so they
                    // agree right away; a cameraSize of 7 sets both to 7.
                    camc.oriSize = pt0.cameraSize;
                    camc.GetComponent<Camera>().orthographicSize = pt0.cameraSize;
                }
            }
        }else if(gmc.playthroughsCount == 1)
        {
            // Same steps in the same order as the pt0 branch, reading pt1 instead.
            if (pt1 != null)
            {
                if (pt1.turnOn != null)
                {
                    foreach (GameObject obj in pt1.turnOn)
                    {
                        obj.SendMessage("TurnOn");
                    }
                }

                if (pt1.delete != null)
                {
                    foreach (GameObject obj2 in pt1.delete)
                    {
                        Destroy(obj2.gameObject);
                    }
                }

                if (pt1.colliderOn != null)
                {
                    foreach (GameObject obj in pt1.colliderOn)
                    {
                        Collider2D[] colls = obj.GetComponents<Collider2D>();
                        foreach (Collider2D coll in colls)
                        {
                            coll.enabled = true;
                        }
                    }
                }

                if (pt1.colliderOff != null)
                {
                    foreach (GameObject obj in pt1.colliderOff)
                    {
                        Collider2D[] colls = obj.GetComponents<Collider2D>();
                        foreach (Collider2D coll in colls)
                        {
                            coll.enabled = false;
                        }
                    }
                }

                if (pt1.changeColorTargets != null)
                {
                    foreach (SpriteRenderer sr in pt1.changeColorTargets)
                    {
                        sr.color = pt1.changeColor;
                    }
                }

                if (pt1.spidieSpeed > 0)
                {
                    spm.movingSpeed = pt1.spidieSpeed;
                }

                if (pt1.cameraSize > 0)
                {
                    camc.oriSize = pt1.cameraSize;
                    camc.GetComponent<Camera>().orthographicSize = pt1.cameraSize;
                }
            }
        }
        else if (gmc.playthroughsCount == 2)
        {
            // Same steps again for pt2, the highest playthrough count handled here.
            if (pt2 != null)
            {
                if (pt2.turnOn != null)
                {
                    foreach (GameObject obj in pt2.turnOn)
                    {
                        obj.SendMessage("TurnOn");
                    }
                }

                if (pt2.delete != null)
                {
                    foreach (GameObject obj2 in pt2.delete)
                    {
                        Destroy(obj2.gameObject);
                    }
                }

                if (pt2.colliderOn != null)
                {
                    foreach (GameObject obj in pt2.colliderOn)
                    {
                        Collider2D[] colls = obj.GetComponents<Collider2D>();
                        foreach (Collider2D coll in colls)
                        {
                            coll.enabled = true;
                        }
                    }
                }

                if (pt2.colliderOff != null)
                {
                    foreach (GameObject obj in pt2.colliderOff)
                    {
                        Collider2D[] colls = obj.GetComponents<Collider2D>();
                        foreach (Collider2D coll in colls)
                        {
                            coll.enabled = false;
                        }
                    }
                }

                if (pt2.changeColorTargets != null)
                {
                    foreach (SpriteRenderer sr in pt2.changeColorTargets)
                    {
                        sr.color = pt2.changeColor;
                    }
                }

                if (pt2.spidieSpeed > 0)
                {
                    spm.movingSpeed = pt2.spidieSpeed;
                }

                if (pt2.cameraSize > 0)
                {
                    camc.oriSize = pt2.cameraSize;
                    camc.GetComponent<Camera>().orthographicSize = pt2.cameraSize;
                }
            }
        }
    }

}
