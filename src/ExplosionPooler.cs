/*
 * Spawns explosion and bullet-impact effects from prefabs, each given a pool of ten in Start. The
 * one-shot methods place one effect at the given point plus randomly offset and rotated copies of
 * the other explosion prefab. The repeating methods spawn one effect, then start a coroutine that
 * keeps scattering randomly enlarged effects around the point for about ten seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionPooler : MonoBehaviour {

	public GameObject explosionEffects;
	public GameObject explosionEffectsNoKill;
	public GameObject bulletImpact;

	void Start () {
		explosionEffects.CreatePool(10);
		bulletImpact.CreatePool(10);
		explosionEffectsNoKill.CreatePool(10);
	}
	
	void Update () {
	
	}

    public void GenerateBulletImpact(Vector3 position)
    {
        bulletImpact.Spawn(position);
    }

    /// <summary>
    /// Puts explosionEffects at the position and size copies of explosionEffectsNoKill around it.
    /// Each copy is offset by whole units from -25 to 24 on x and y, because the int overload of
    /// Random.Range excludes the maximum. Each copy is also turned about z by -180 to 179 degrees
    /// on top of this object's rotation. With size 0, only the centre effect appears.
    /// </summary>
    public void GenerateExplosion(Vector3 position, int size = 2)
    {
        explosionEffects.Spawn(position);
        for (int i = 0; i < size; i++)
        {
            explosionEffectsNoKill.Spawn(
                position +
                new Vector3(Random.Range(-25, 25), Random.Range(-25, 25)),
                Quaternion.Euler(transform.rotation.eulerAngles + Vector3.forward * Random.Range(-180, 180))
                );
        }
    }

    public void GenerateRepeatExplosion(Vector3 position)
    {
        explosionEffects.Spawn(position);
        StartCoroutine(doRepeating(position));
    }

    IEnumerator doRepeating(Vector3 position)
    {
        // The loop runs while the summed waits are at most 10 s, so waits of 0.5 to 2 s give about
        // 6 to 21 spawns. For example, waits of 2 s reach 10 s after five spawns, allow a sixth,
        // then stop at 12 s.
        float currentTime = 0;
        while (currentTime <= 10)
        {
            GameObject explosion = explosionEffects.Spawn(
                position +
                new Vector3(Random.Range(-50, 50), Random.Range(-50, 50)),
                Quaternion.Euler(transform.rotation.eulerAngles + Vector3.forward * Random.Range(-180, 180))
                );
            float random = Random.Range(0f, 1f);
            // The same random amount is added to x and y, so the effect grows without distortion;
            // z is pinned to 1.
            explosion.transform.localScale = new Vector3(explosion.transform.localScale.x + random, explosion.transform.localScale.y + random, 1);
            float wait = Random.Range(0.5f, 2f);
            currentTime += wait;
            yield return new WaitForSeconds(wait);
        }
        StopCoroutine(doRepeating(position));
    }

    /// <summary>
    /// Mirrors GenerateExplosion with the prefabs swapped: explosionEffectsNoKill sits at the
    /// centre and explosionEffects is scattered around it.
    /// </summary>
    public void GenerateEffectExplosion(Vector3 position, int size = 2)
    {
        explosionEffectsNoKill.Spawn(position);
        for (int i = 0; i < size; i++)
        {
            explosionEffects.Spawn(
                position +
                new Vector3(Random.Range(-25, 25), Random.Range(-25, 25)),
                Quaternion.Euler(transform.rotation.eulerAngles + Vector3.forward * Random.Range(-180, 180))
                );
        }
    }

    public void GenerateEffectRepeatExplosion(Vector3 position)
    {
        explosionEffectsNoKill.Spawn(position);
        StartCoroutine(doEffectRepeating(position));
    }

    IEnumerator doEffectRepeating(Vector3 position)
    {
        float currentTime = 0;
        while (currentTime <= 10)
        {
            GameObject explosion = explosionEffectsNoKill.Spawn(
                position +
                new Vector3(Random.Range(-50, 50), Random.Range(-50, 50)),
                Quaternion.Euler(transform.rotation.eulerAngles + Vector3.forward * Random.Range(-180, 180))
                );
            float random = Random.Range(0f, 1f);
            explosion.transform.localScale = new Vector3(explosion.transform.localScale.x + random, explosion.transform.localScale.y + random, 1);
            float wait = Random.Range(0.5f, 2f);
            currentTime += wait;
            yield return new WaitForSeconds(wait);
        }
        StopCoroutine(doEffectRepeating(position));
    }
}
