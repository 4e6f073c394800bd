/*
 * Sets up an object when the scene starts and keeps a character's animation in step with its
 * hotspot. On Start, when staging is set, it hides staging and puts unknown 174 units above
 * staging's local position. A character then plays idle_L if its hotspot is on, or mob if not. It
 * also subscribes to hotspot turn-on events, which it drops in OnDestroy, so a later turn-on also
 * switches it to idle_L.
 */
using UnityEngine;
using AC;

public class ObjectManager : MonoBehaviour
{
    public bool isIgnore = false;
    public bool isChar = false;
    public bool isVisible = true;
    public bool isInventory = false;
    public int varID = -1;
    public int inventryID = -1;
    public GameObject unknown = null;
    public GameObject hotspot = null;
    public GameObject staging = null;

    private void Start()
    {
        if(staging != null){
            staging.SetActive(false);
        if(unknown != null){
            unknown.transform.localPosition = new Vector3(staging.transform.localPosition.x,staging.transform.localPosition.y + 174,0);
        }
        }
        if(hotspot != null && isChar){
            if(hotspot.GetComponent<Hotspot>().IsOn()){
                GetComponent<Char>().GetAnimator().Play("idle_L");
            }else{
                Debug.Log("mob");
                GetComponent<Char>().GetAnimator().Play("mob");
            }
        }
        EventManager.OnHotspotTurnOn += OnHotspotTurnOn;
    }
    
    private void OnDestroy()
    {
        EventManager.OnHotspotTurnOn -= OnHotspotTurnOn;
    }

    private void OnHotspotTurnOn(Hotspot hotspot){
        if(this.hotspot != null){
            // Matching on the linked Hotspot component means turn-on events from any other hotspot
            // are ignored.
            if(isChar && this.hotspot.GetComponent<Hotspot>() == hotspot){
                GetComponent<Char>().GetAnimator().Play("idle_L");
            }
        }
    }
    public void SetInventory(int invID){
        isInventory = true;
        inventryID = invID;
    }
}
