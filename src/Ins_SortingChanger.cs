/*
 * Applies a set sorting layer and order to the renderer of a target object, either once in Start
 * or when TurnOn is called, depending on mode. The text case writes to the MeshRenderer that sits
 * beside a TextMesh, and the sprite case writes to a SpriteRenderer.
 */
using UnityEngine;

public class Ins_SortingChanger : MonoBehaviour {

    public GameObject target;

    public int sortingOrder;
    public string sortingLayer;

    public Type targetType;
    public Mode mode;

    void Start() {

        // Start acts only in start mode and TurnOn only in method mode, so each instance applies
        // its settings through exactly one path. Nothing changes if the target lacks the component
        // that matches targetType.
        if (target != null && mode == Mode.start) {
            if (targetType == Type.text && target.GetComponent<TextMesh>()) {
            MeshRenderer m = target.GetComponent<MeshRenderer>();
                m.sortingLayerName = sortingLayer;
                m.sortingOrder = sortingOrder;
            }
            else if (targetType == Type.sprite && target.GetComponent<SpriteRenderer>()) {
                SpriteRenderer s = target.GetComponent<SpriteRenderer>();
                s.sortingLayerName = sortingLayer;
                s.sortingOrder = sortingOrder;
            }
        }

    }

    public void TurnOn() {
        if (target != null && mode == Mode.method) {
            if (targetType == Type.text && target.GetComponent<TextMesh>()) {
                MeshRenderer m = target.GetComponent<MeshRenderer>();
                m.sortingLayerName = sortingLayer;
                m.sortingOrder = sortingOrder;
            }
            else if (targetType == Type.sprite && target.GetComponent<SpriteRenderer>()) {
                SpriteRenderer s = target.GetComponent<SpriteRenderer>();
                s.sortingLayerName = sortingLayer;
                s.sortingOrder = sortingOrder;
            }
        }
    }

    public enum Mode { start, method }
    public enum Type { sprite, text }
}
