/*
 * Lets a Rewired action click the item-get UI button. OnEnable turns off all input maps and
 * subscribes so that each OnShow from the item-get manager switches to the "ItemGet" map. Update
 * forwards each "ItemGetSubmit" press to the button's click handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// アイテムゲットのUIボタンで使用するインプット
/// </summary>
public class ItemGetInput : BaseInput
{
    [SerializeField] private Button _button;

    [SerializeField] private ItemGetUIManage _itemGetUIManage;

    private string _controllerMap;

    private IDisposable _disposable;
	
	protected override void OnEnable()
    {
        base.OnEnable();

        ACInputRewired.instance.DisableAllMap();
        Debug.Log("ItemGetInput OnEnable DisableAllMap");
        
        // Kept so that OnDisable can dispose it; each enable creates a new subscription.
        _disposable = _itemGetUIManage.OnShow.Subscribe(x=> ChengeMapItemGet());
    }

    private void OnDisable()
    {
        _disposable.Dispose();
    }

    private void Update() 
	{
        if(ACInputRewired.instance.GetButtonDown("ItemGetSubmit") && _button != null && _button.gameObject.activeInHierarchy)
        {
            _button.onClick.Invoke();
        }
	}

    private void ChengeMapItemGet()
    {
        ACInputRewired.instance.ChangeMap("ItemGet");
        Debug.Log("ChengeMap Itemget");
        
    }
}
