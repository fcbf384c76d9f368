/*
 * Applies damage to the Kabuto boss only while its protection is off: hits during Attack are
 * scaled by damageWhenIsAttacking, and hits while Stunned count in full.
 */
using UnityEngine;

public class KabutoLife : BossLife {

  Kabuto kabuto;

  public float damageWhenIsAttacking;
  public override void Awake()
  {
    base.Awake();
    kabuto = GetComponent<Kabuto>();
  }
  public override void takeDamage(float lifePointsLost, int direction)
  {
    if (!isProtected)
    {
      if (transform.parent != null)
      {
        if (transform.parent.childCount > 0)
        {
          ChangeColorToAllElements(transform.parent);
        }
        else
        {
          ChangeColorToAllElements(transform.parent);
        }
      }
      else
      {
        ChangeColorToAllElements(transform);
      }



      Invoke("ResetColor", 0.1f);
      // Any other unprotected state removes no life, though the flash and the sound still play.
      if (kabuto.currentState == Kabuto.States.Attack)
      {
        lifePoints -= lifePointsLost * damageWhenIsAttacking;
      }
      else if (kabuto.currentState == Kabuto.States.Stunned)
      {
        lifePoints -= lifePointsLost;
      }


      if (lifePoints <= 0)
      {
        // Only the killing hit stores its direction.
        lastHitDirection = direction;
      }
      if (damageSound != null)
      {
        audioManager.PlaySound(damageSound);
      }


    }

  }
}
