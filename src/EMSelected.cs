using UnityEngine;
using UnityEngine.EventSystems;

public class EMSelected : MonoBehaviour
{

    /// <summary>
    /// When any InControl device is connected, this object becomes the EventSystem's first
    /// selection.
    /// </summary>
    void OnEnable()
    {
        //check if there are any control devices connected at game start
        if (InControl.InputManager.Devices.Count > 0)
        {

            //change the first toggle group selected
            Object.FindObjectOfType<EventSystem>().firstSelectedGameObject = gameObject;
        }
    }
}
