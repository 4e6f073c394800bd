/*
 * Reacts to the Adventure Creator menu titled Brain. When that menu turns on, it starts two action
 * lists and tweens the destroy effect to 0 over one second, setting IsVisible only once the tween
 * finishes. Before a scene change it turns the menu off if it is open, resetting the sort order
 * and re-enabling the interaction and movement systems, and it always clears IsVisible. Handlers
 * are attached in OnEnable and removed in OnDisable, so a disabled object ignores both events.
 */
using UnityEngine;
using AC;
using DG.Tweening;


public class BrainUIManager : MonoBehaviour
{
    const string _menuName="Brain";
    public _2dxFX_DestroyedFX _destroyedFx;     // インスペクタから設定
    public bool IsVisible = false;

    private void OnEnable()
    {
        Debug.Log("OnEnable BrainUIManager");
        IsVisible = false;
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnBeforeChangeScene += OnBeforeChangeScene;
    }

    private void OnDisable()
    {
        Debug.Log("OnDisable BrainUIManager");

        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        EventManager.OnBeforeChangeScene -= OnBeforeChangeScene;
    }

    private void OnMenuTurnOn(Menu menu, bool isInstant)
    {
        if (menu.title == _menuName) { 
            Debug.Log("BrainUIManager OnMenuTurnOn " + menu.title);

            ACSoundSupporter.s_Instance.InteractActionList("BeginBrainMode");
            ACSoundSupporter.s_Instance.InteractActionList("BrainBGMStart");

            // SetLink kills the tween if this GameObject is destroyed, so OnComplete cannot set
            // IsVisible afterwards.
            DOTween
            .To(() => _destroyedFx.Destroyed, (x) => _destroyedFx.Destroyed = x , 0, 1)
            .SetLink(this.gameObject)
            .OnComplete(() => IsVisible = true);
        }
    }

    private void OnBeforeChangeScene(string nextSceneName)
    {
        Debug.Log("BrainUIManager OnBeforeChangeScene");

        Menu menu = PlayerMenus.GetMenuWithName(_menuName);
        if (menu.IsOn())
        {
            Debug.Log("BrainUIManager Menu TurnOff");
            GetComponent<Canvas>().sortingOrder = 20;   // メニュー終了時に他のメニューに隠れるように設定し直し
            KickStarter.stateHandler.SetInteractionSystem(true);
            KickStarter.stateHandler.SetMovementSystem(true);
            menu.TurnOff(true);
        }
        IsVisible = false;
    }
}
