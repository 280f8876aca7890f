/*
 * Shows loading progress in a style chosen by GameController's playthroughsCount, which it reads
 * once after sv_loaded is set. A count of 1 lights every icon and later switches them off from the
 * last one backwards. A count of 2 hides the icons and grows a bar instead. A count of 0 steps
 * icons using the set invert and turn-off flags, and counts above 2 show no steps. After TurnOn
 * copies the current AsyncOperation, Update advances one step at a time, and each step waits on
 * both an interval and load progress.
 */
using UnityEngine;

public class LoadProgressIcon : MonoBehaviour {

    public GameObject[] progIcons;
    int curIconStep;
    public float iconTurnOnIntvl;
    float iconTimer;
    public bool invertIconStep;
    public bool sendTurnOffIcon;

    bool changedPtStats;
    float curPt;
    public SpriteRenderer[] pt3_sprites;
    public MeshRenderer pt3_text;
    public Transform pt3_bar;
    Vector3 pt3_barOriSize;
    public float pt3_maxBarSize;

    bool turnedOn;
    AsyncOperation ld_curInfo;

    GameController gmc;
    Vector3 v3;

    void Start() {
        gmc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
    }

    void Update() {

        if (!changedPtStats) {
            if (gmc.sv_loaded) {
                curPt = gmc.playthroughsCount;
                if (curPt == 1) {
                    for (int i = 0; i < progIcons.Length; i++) {
                        // SendMessage has each icon run its own TurnOn, so all icons start lit
                        // before the reverse switch-off steps.
                        progIcons[i].SendMessage("TurnOn");
                    }
                    invertIconStep = true;
                    sendTurnOffIcon = true;
                }
                else if (curPt == 2) {
                    for (int i = 0; i < progIcons.Length; i++) {
                        foreach (SpriteRenderer spr in progIcons[i].GetComponentsInChildren<SpriteRenderer>()) {
                            spr.enabled = false;
                        }
                    }
                    foreach (SpriteRenderer s in pt3_sprites) {
                        s.enabled = true;
                    }
                    pt3_text.enabled = true;
                    pt3_barOriSize = pt3_bar.localScale;
                }
                changedPtStats = true;
            }
        }

        if (changedPtStats) {

            if (turnedOn) {
                if (ld_curInfo != null) {

                    iconTimer += Time.deltaTime;

                    if (curPt < 2) {
                        // Step n waits for progress of at least 0.9/length×n. With 5 icons, step 2
                        // needs 0.36, and the last step (index 4) needs 0.72.
                        if (curIconStep < progIcons.Length && iconTimer >= iconTurnOnIntvl && ld_curInfo.progress >= ((.9 / progIcons.Length) * curIconStep)) {
                            string sendMsg = "TurnOn";
                            if (sendTurnOffIcon) {
                                sendMsg = "TurnOff";
                            }
                            if (!invertIconStep) {
                                progIcons[curIconStep].SendMessage(sendMsg);
                            }
                            else {
                                // Inverted order counts from the end, so with 5 icons step 0
                                // reaches index 4.
                                progIcons[progIcons.Length - 1 - curIconStep].SendMessage(sendMsg);
                            }
                            curIconStep++;
                            iconTimer = 0;
                        }
                    }
                    else if (curPt == 2) {
                        // Each bar step adds maxBarSize/length to the x scale. It needs only the
                        // first threshold (0.9/length), not a rising one. The timer restarts at a
                        // random point up to the interval, so the gaps between steps vary.
                        if (iconTimer >= iconTurnOnIntvl && ld_curInfo.progress >= (.9 / progIcons.Length)) {
                            if (pt3_bar.localScale.x < pt3_maxBarSize) {
                                v3 = pt3_bar.localScale;
                                v3.x += pt3_maxBarSize / progIcons.Length;
                                pt3_bar.localScale = v3;
                                iconTimer = Random.Range(0, iconTurnOnIntvl);
                            }
                        }
                    }


                }
            }

        }



    }

    /// <summary>
    /// Loading steps in Update start only after this runs. If the copied operation is null, no
    /// steps happen.
    /// </summary>
    public void TurnOn() {
        ld_curInfo = gmc.ld_curInfo;
        curIconStep = 0;
        turnedOn = true;
    }
}
