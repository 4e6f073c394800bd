/*
 * Logging helper that prefixes messages with a fixed tag, plus two classes with no members.
 */
using UnityEngine;


public class PS5LogHelper
{
    public static void LogTaggedMessage(string message)
    {
        Debug.Log("[UNITY LOG] " + message);
    }
}

public class PS5TrophyManager
{
    
}

public class PS5UDSManager
{
    
}
