/*
 * Keeps a fixed pool of leaf particle emitters. EmitLeaves claims the first idle one, attaches it
 * to a transform and styles it for a sorting layer. Update keeps each active emitter on its
 * transform and stops it after lifeTime seconds. When every emitter is busy, a request does
 * nothing.
 */
using UnityEngine;

public class FallenLeafEmitter : MonoBehaviour {
	public Transform[] leaves;
	ParticleSystem[] le_parts;
	public float lifeTime;
	bool[] le_playing;
	float[] le_Timer;
	Transform[] le_curTar;
	float curDeltaTime;

	public string[] sortingLayers;
	public Material[] materials;
	public float[] sizes;
	public Color[] colors;

	public bool canEmitLeaves = true;

	int i,i4g;
	ParticleSystemRenderer psr;

	GameObject _cfl;
	SpriteRenderer _spr;
	FallenLeaf _fl;

	void Start() {
		// Every entry in leaves must carry a ParticleSystem; the bookkeeping arrays are indexed in
		// step with it.
		le_parts = new ParticleSystem[leaves.Length];
		for(int i = 0; i < leaves.Length; i++) {
			le_parts[i] = leaves[i].GetComponent<ParticleSystem>();
		}
		le_playing = new bool[leaves.Length];
		le_Timer = new float[leaves.Length];
		le_curTar = new Transform[leaves.Length];
	}

	void Update () {
		// While emission is disabled, active emitters stop following their targets and their
		// timers freeze.
		if(canEmitLeaves) {
			curDeltaTime = Time.deltaTime;
			for(i = 0; i < leaves.Length; i++) {
				if(le_Timer[i] > 0f) {
					leaves[i].position = le_curTar[i].position;
					le_Timer[i] -= curDeltaTime;
					if(le_Timer[i] <= 0f) {
						le_Timer[i] = 0f;

						le_playing[i] = false;
						le_parts[i].Stop();
					}
				}
			}
		}

		if(debug_GenLeaf) {
			debug_GenLeaf = false;
		}
	}

	public void EmitLeaves(Transform target, int sortingLayerId) {
		if(canEmitLeaves) {
			for(i = 0; i < leaves.Length; i++) {
				if(!le_playing[i]) {
					le_curTar[i] = target;
					leaves[i].position = target.position;
					le_Timer[i] = lifeTime;
					le_playing[i] = true;
					psr = le_parts[i].GetComponent<ParticleSystemRenderer>();
					// sortingLayerId indexes sortingLayers and sizes directly, so they need an
					// entry for each id used. Materials and colors only distinguish 0 from any
					// other id, using element 0 or 1.
					if(sortingLayerId > 0) {
						psr.material = materials[1];
					} else {
						psr.material = materials[0];
					}
					psr.sortingLayerName = sortingLayers[sortingLayerId];
					le_parts[i].startSize = sizes[sortingLayerId];
					if(sortingLayerId == 0) {
						le_parts[i].startColor = colors[0];
					} else {
						le_parts[i].startColor = colors[1];
					}
					le_parts[i].Play();
					// Only one emitter is started per call.
					break;
				}
			}
		}
	}

	public bool debug_GenLeaf;
}
