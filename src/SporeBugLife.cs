/*
 * Boss health that scales incoming damage by the spore bug's current state. Hits taken while
 * unprotected change the color of the boss's elements and subtract lifePointsLost times
 * damageWhenIsExposed in the exposed state, or times damageWhenIsTranslating in every other state,
 * including attacking.
 */
using UnityEngine;
using UnityEngine.UI;

public class SporeBugLife : BossLife {

	SporeBugScript sporeBug;

	public float damageWhenIsTranslating;
	public float damageWhenIsExposed;
	
	public override void Awake()
	{
		base.Awake();
		sporeBug = GetComponent<SporeBugScript>();
	}

	public override void takeDamage (float lifePointsLost, int direction)
	{
		if (!isProtected) {

			if(transform.parent != null)
			{
				if(transform.parent.childCount > 0) {

					ChangeColorToAllElements(transform.parent);
				} else {

					ChangeColorToAllElements(transform.parent);
				}
			}
			else
			{
				ChangeColorToAllElements(transform);
			}
			
			// ResetColor runs 0.1 s later to undo the color change.
			Invoke("ResetColor",0.1f); 
			
			if(sporeBug.currentState == SporeBugScript.SporeStates.TranslatingState) {
				lifePoints -= lifePointsLost * damageWhenIsTranslating;

			} else if(sporeBug.currentState == SporeBugScript.SporeStates.ExposedState) {
				lifePoints -= lifePointsLost * damageWhenIsExposed;
			} else {
				lifePoints -= lifePointsLost * damageWhenIsTranslating;
			}

				// The hit direction is only recorded on the blow that brings life to zero or
				// below.
				if (lifePoints <= 0) {
					lastHitDirection = direction;
				}
			
			if(damageSound != null) {
				audioManager.PlaySound(damageSound);
			}
		}
		
	}
}
