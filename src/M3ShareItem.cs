/*
 * A Unity component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class M3ShareItem : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
