/*
 * Holds arrays of three holder types as inspector fields; Start and Update do nothing.
 */
using UnityEngine;

public class Test_WPTester : MonoBehaviour {

    public Holder_SpriteRenderer[] test;
    public Holder_Wind_Shakable[] test2;
    public Holder_GrassShaker[] test3;

    void Start(){}

    void Update(){}
}
