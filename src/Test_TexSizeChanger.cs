using UnityEngine;

public class Test_TexSizeChanger : MonoBehaviour {

    public Texture2D tex;
    public int size;

    public bool doIt;

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(doIt){
            // Resizes the texture in place, square size by size.
            tex.Resize(size, size);
            doIt = false;
        }
	}
}
