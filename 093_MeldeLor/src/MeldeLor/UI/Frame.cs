/*
 * Frame is a Unity UI Button that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.Events;
namespace MeldeLor.UI{
    public class Frame:UnityEngine.UI.Button{


    }





}
