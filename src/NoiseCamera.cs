/*
 * A component whose Start is empty, so it has no effect.
 */
using UnityEngine;
using DG.Tweening;


public class NoiseCamera : MonoBehaviour {

    void Start() {

    }
}
