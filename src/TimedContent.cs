/*
 * Attaches a component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class TimedContent : MonoBehaviour {
    void Start () {
	}
	
	void Update () {
	}
}
