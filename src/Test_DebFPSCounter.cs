/*
 * Shows frames per second and memory use on text meshes. Frames are counted over one-second
 * windows; when a window ends, the count is shown, the lowest and highest counts so far are
 * updated, and a new window starts. Memory figures refresh every mem_refleshTime seconds, but only
 * if both memory text meshes are set and the interval is positive.
 */
using UnityEngine;

public class Test_DebFPSCounter : MonoBehaviour {

    public TextMesh currentFPS;
    public TextMesh lowestFPS;
    public TextMesh highestFPS;

    public TextMesh mem_TotalAllocated;
    public TextMesh mem_TotalReserved;
    public float mem_refleshTime;

    private float memTimer;
    private int fpsCount;
    private float timer;
    /// <summary>
    /// Starting at 60 means a lowest value is shown only after a window counts fewer than 60
    /// frames.
    /// </summary>
    private int loFps = 60;
    private int hiFps;

    private bool showMemInfo;

    void Start(){
        timer = 1;

        if(mem_TotalAllocated!=null && mem_TotalReserved!=null && mem_refleshTime>0){
            showMemInfo = true;
            memTimer = mem_refleshTime;

            // This first readout is in raw bytes; the refreshes in Update divide by 1024 and show
            // kilobytes.
            mem_TotalAllocated.text = "TotalAllocatedMem: "+Profiler.GetTotalAllocatedMemory();
            mem_TotalReserved.text = "TotalReservedMem: "+Profiler.GetTotalReservedMemory();
        }
    }

	void Update () {
        // A window closes on the first frame after the timer reaches zero, and that frame is not
        // counted.
        if(timer>0){
            timer -= Time.deltaTime;
            fpsCount += 1;
        }else{
            currentFPS.text = "current FPS: "+fpsCount;

            if(fpsCount<loFps){
                loFps = fpsCount;

                lowestFPS.text = "lowest FPS: "+loFps;
            }
            if(fpsCount>hiFps){
                hiFps = fpsCount;

                highestFPS.text = "highest FPS: "+hiFps;
            }

            fpsCount = 0;
            timer = 1;
        }

        if(showMemInfo){
            if(memTimer>0){
                memTimer -= Time.deltaTime;
            }else{
                memTimer = mem_refleshTime;

                mem_TotalAllocated.text = "TotalAllocatedMem: "+Profiler.GetTotalAllocatedMemory()/1024+"kb";
                mem_TotalReserved.text = "TotalReservedMem: "+Profiler.GetTotalReservedMemory()/1024+"kb";
            }
        }
	}
}
