/*
 * Declares singleton components built on PersistentSingleton and a plain PS5EventManager class.
 * NPToolkitWrapper's Awake only forwards to the base class Awake.
 */
using Rewired.Integration.UnityUI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PS5SaveManager : PersistentSingleton<PS5SaveManager>
{
    
}


public class NPToolkitWrapper : PersistentSingleton<NPToolkitWrapper>
{
    private void Awake()
    {
        base.Awake();
    }

    void Start()
    {
    }

    void InitializeNPToolkit(Action<bool> callback)
	{
	}

    void Update()
	{
	}
}


public class PS5EventManager
{
    
}
