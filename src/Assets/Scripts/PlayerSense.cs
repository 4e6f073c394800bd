/*
 * Runs one of two action lists depending on the flag passed to Sense, and on the false path also
 * spawns a glass prefab under the "_UI" transform found in Start.
 */
using Febucci.UI;
using Febucci.UI.Core;
using AC;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using ActionListAsset = AC.ActionListAsset;

public class PlayerSense : MonoBehaviour
{
        

            [SerializeField] private ActionListAsset ac;
            [SerializeField] private ActionListAsset ac_off;

        [SerializeField] private GameObject   prefab_glass_on;

            Transform _ui;

            public bool nowSense;
    // Start is called before the first frame update
    void Start()
    {
        _ui = UtilGameObject.Find<Transform>("_UI");


    }

    public void Sense(bool isSense)
    {

        // The stored flag is the inverse of the argument: Sense(false) sets nowSense true.
        nowSense = !isSense;
        if (isSense)
        {
            ac_off.Interact();
        }
        else
        {
            ac.Interact();
            var tempObj = Instantiate(prefab_glass_on);
            tempObj.transform.SetParent(_ui);
        }
    }


}
