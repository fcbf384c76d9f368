/*
 * Switches the scene's EventSystem between mouse or touch input and controller input, based on how
 * many InControl devices are connected. Awake sets the starting mode and subscribes to InControl's
 * attach and detach events. OnDestroy removes those subscriptions. With no devices, every Button
 * and Toggle gets navigation None, the first selection is cleared, navigation events stop, and the
 * Standalone and Touch modules take over. When a device is attached, the controls get Automatic
 * navigation and the InControl module takes over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using InControl;

public class UINavigationChecker : MonoBehaviour {

	private EventSystem eSystem;

	void Awake(){
		Debug.LogWarning("starting OnEnable NavChecker");

		eSystem = FindObjectOfType<EventSystem>();
		// If Devices is null, the modules stay as they are, but the event handlers are still
		// registered below.
		if (InputManager.Devices != null)
		{
			if (InputManager.Devices.Count <= 0)
			{
				Navigation disabledNav = new Navigation();
				disabledNav.mode = Navigation.Mode.None;

				// FindObjectsOfType returns only active objects, so controls enabled later keep
				// the navigation they already had.
				Button[] allButtons = FindObjectsOfType<Button>();
                foreach(Button b in allButtons)
                {
                    b.navigation = disabledNav;
                }

				Toggle[] allToggles = FindObjectsOfType<Toggle>();
				foreach(Toggle b in allToggles)
				{
                    b.navigation = disabledNav;
                }

				
				if (eSystem)
				{
					eSystem.firstSelectedGameObject = null;
				}

			    // This line and the next three assume that the EventSystem and all three input
			    // modules exist.
			    eSystem.sendNavigationEvents = false;
			    eSystem.GetComponent<StandaloneInputModule>().enabled = true;
				eSystem.GetComponent<TouchInputModule>().enabled = true;
			    eSystem.GetComponent<InControlInputModule>().enabled = false;
			}
			else
			{
			    eSystem.GetComponent<StandaloneInputModule>().enabled = false;
				eSystem.GetComponent<TouchInputModule> ().enabled = false;
				eSystem.GetComponent<InControlInputModule>().enabled = true;
			}
		}
		
		// The events are static, so the handlers are removed in OnDestroy to stop them from
		// reaching a destroyed object.
		InputManager.OnDeviceDetached += OnDeviceDetached;
		InputManager.OnDeviceAttached += OnDeviceAttached;
	}

	void OnDestroy(){
		InputManager.OnDeviceDetached -= OnDeviceDetached;
		InputManager.OnDeviceAttached -= OnDeviceAttached;
	}

	private void OnDeviceDetached(InputDevice device)
	{
		// Acts only once the last device is gone. Detaching one of two devices changes nothing.
		if (InputManager.Devices.Count <= 0)
		{
			Navigation disabledNav = new Navigation();
			disabledNav.mode = Navigation.Mode.None;

			Button[] allButtons = FindObjectsOfType<Button>();
            foreach(Button b in allButtons)
            {
                b.navigation = disabledNav;
            }

			Toggle[] allToggles = FindObjectsOfType<Toggle>();
			foreach(Toggle b in allToggles)
			{
                b.navigation = disabledNav;
            }
			
			if (eSystem)
			{
				eSystem.firstSelectedGameObject = null;
			}

			eSystem.sendNavigationEvents = false;
		    eSystem.GetComponent<StandaloneInputModule>().enabled = true;
			eSystem.GetComponent<TouchInputModule>().enabled = true;
		    eSystem.GetComponent<InControlInputModule>().enabled = false;
		}
	}
	
	private void OnDeviceAttached(InputDevice device)
	{
		// Swaps input modules and turns button navigation and navigation events back on.
		if (InputManager.Devices.Count > 0)
		{
			// Automatic lets Unity choose each control's neighbours from their layout.
			Navigation enabledNav = new Navigation();
			enabledNav.mode = Navigation.Mode.Automatic;

			foreach(Button b in FindObjectsOfType<Button>())
			{
				b.navigation = enabledNav;
			}
			foreach(Toggle b in FindObjectsOfType<Toggle>())
			{
				b.navigation = enabledNav;
			}

			eSystem.sendNavigationEvents = true;
		    eSystem.GetComponent<StandaloneInputModule>().enabled = false;
			eSystem.GetComponent<TouchInputModule> ().enabled = false;
		    eSystem.GetComponent<InControlInputModule>().enabled = true;
		}
	}
}
