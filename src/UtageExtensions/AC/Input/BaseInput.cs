/*
 * Each time it is enabled, this sets up the shared input singleton's delegates.
 */
using UnityEngine;

public class BaseInput : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        ACInputRewired.instance.SetUpInputDelegate();
    }
}
