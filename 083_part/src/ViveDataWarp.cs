/*
 * Pairs a SteamVR device index with one button id for key lookups.
 */
using Valve.VR;

public class ViveDataWarp
{
    public int m_controllerIndex;
    public EVRButtonId m_key;

    public ViveDataWarp(int controllerIndex, EVRButtonId key)
    {
        m_controllerIndex = controllerIndex;
        m_key = key;
    }
}
