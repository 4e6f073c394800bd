/*
 * Deactivates its own GameObject when Start first runs.
 */
using UnityEngine;
using DG.Tweening;


public class OnStartInactive : MonoBehaviour
{

    void Start()
    {

        this.gameObject.SetActive(false);


    }


}
