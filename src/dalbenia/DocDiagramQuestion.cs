/*
 * Holds one DocDiagramPhoto reference, assigned in the Inspector.
 */
using UnityEngine;

public class DocDiagramQuestion : MonoBehaviour
{
    [SerializeField] public DocDiagramPhoto photo;
}
