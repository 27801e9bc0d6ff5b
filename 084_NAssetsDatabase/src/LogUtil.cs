using UnityEngine;

/// <summary>
/// Company log helper (called from 084, 090 and 140): Info goes to the console while active.
/// </summary>
public static class LogUtil
{
    public static bool active = true;

    public static void Info(string message)
    {
        if (active)
            Debug.Log(message);
    }
}
