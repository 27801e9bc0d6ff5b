/*
 * Declares an enumerable collection of SRTouch entries that also holds custom pointer event data
 * per finger, keyed by int. Beyond adding, indexing, counting and clearing touches, it asks for
 * average current and previous positions, the average distance from start and the oldest touch. It
 * also turns a touch into PointerEventData with pressed and released flags and reports selected
 * GameObjects.
 */
using System.Collections;
using System.Collections.Generic;
using SRInputDeviceLib;
using UnityEngine;
using UnityEngine.EventSystems;
using MinoLix.VLEventSystems;

namespace MinoLix.InputModule
{
    public interface ISRFingerList : IEnumerable<SRTouch>
    {
        Dictionary<int, SRVLCustomEventData> TouchPointerEventData { get; set; }

        void UpdateCustomEventData();
        void Clear();
        void AddTouch(SRTouch touch);
        void ClearTouchList();
        SRTouch this[int index] { get; }
        int TouchCount { get; }
        bool IsFingerIdExist(int fingerId);

        Vector2 GetAveragePosition();
        Vector2 GetAveragePreviousPosition();
        float GetAverageDistanceFromStart();
        SRTouch GetOldest();

        GameObject GetGameObjectByFingerId(int fingerId);
        PointerEventData GetTouchPointerEventData(SRTouch input, out bool pressed, out bool released);

        bool GetPointerData(int id, out SRVLCustomEventData data, bool create);
        SRVLCustomEventData GetPointerDataByFingerId(int id);
        void RemovePointerData(int id);


        List<GameObject> GetFirstSelectObject();
        List<GameObject> GetAllSelectObject();
    }
}
