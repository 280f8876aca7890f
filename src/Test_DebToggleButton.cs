/*
 * When fallenLeaves is set, a button flips the emitter's canEmitLeaves flag. fl_togFlag caches the
 * flag at Start and after each click, so a change made elsewhere is not shown and is overwritten
 * by the next click.
 */
using UnityEngine;

public class Test_DebToggleButton : MonoBehaviour {

    public bool fallenLeaves;
    public FallenLeafEmitter fl_emitter;
    public Rect fl_rect;
    
    private bool fl_togFlag;
    private string fl_togTxt;

    void Start(){
        if(fallenLeaves){
            fl_togFlag = fl_emitter.canEmitLeaves;
        }
    }

	void Update () {
	}

	void OnGUI () {
        if (fallenLeaves) {
            if(fl_togFlag){
                fl_togTxt = "On";
            }else{
                fl_togTxt = "Off";
            }
            if(GUI.Button(fl_rect, "FallenLeafEmitter is: "+fl_togTxt)){
                fl_emitter.canEmitLeaves = !fl_togFlag;

                fl_togFlag = fl_emitter.canEmitLeaves;
            }
        }
	}
}
