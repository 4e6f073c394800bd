/*
 * Holds a people ID and a model for one photo, and toggles its new icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class DocDiagramPhoto : MonoBehaviour
{
    [SerializeField] public string PeopleID;
    [SerializeField] private Image newIcon;
    
    public DocDiagramModel model;
    public void SetNewIconVisible(bool visible) => newIcon.gameObject.SetActive(visible);
}
