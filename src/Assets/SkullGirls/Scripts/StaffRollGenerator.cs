/*
 * Holds the scene references used for a staff roll: a content parent and three prefabs.
 */
using DG.Tweening;
using UnityEngine;

public class StaffRollGenerator : MonoBehaviour
{
    public Transform contentTransform;
    public GameObject spacePrefab;
    public GameObject textPrefab;
    public GameObject boldTextPrefab;
}
