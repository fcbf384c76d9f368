using UnityEngine;
using UnityEngine.UI;

public class AmmoImage : MonoBehaviour {

    private Sprite weapon;

	// Use this for initialization
	void Awake () {
        // The sprite is taken once here, so a later weapon change does not show. Update reassigns
        // the same cached sprite.
        weapon = GameObject.FindGameObjectWithTag("Player").GetComponent<WeaponHandler>().activeWeapon.GetComponent<SpriteRenderer>().sprite;
	}
	
	// Update is called once per frame
	void Update () {
        GetComponent<Image>().sprite = weapon;
	}
}
