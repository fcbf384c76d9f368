/*
 * StartEffect swaps the sprite's shader for the text shader found in Awake and sets its color to
 * white, drawing the sprite as a flat white silhouette.
 */
using UnityEngine;

public class ParticleTeleportScript : MonoBehaviour {

	private ChallengeManager manager;
	private SpriteRenderer spriteRenderer;
	private Shader shaderWhite;
	public GameObject frontEffect,backEffect;

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		shaderWhite = Shader.Find("GUI/Text Shader");
	}
	
	void Update () {
	}
	
	public void StartEffect(){
		spriteRenderer.material.shader = shaderWhite;
		spriteRenderer.color = Color.white;
	}
}
