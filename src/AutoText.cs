/*
 * Types a string into a UI Text one character at a time, spreading the given total time evenly
 * over the characters and optionally playing a clip per character through the shared AudioManager.
 * Typing state is static, so starting a new text stops the previous coroutine. Each component
 * types its own textToType when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AutoText : MonoBehaviour {

	[Multiline]
	public string textToType;
	private static Text activeText;
	public static bool isTyping;

	public float delayTime;
	public static AudioClip sound;
	public AudioClip typingSound;
	private static AudioManager audioManager; 

	public static void TypeText(Text textElement , string text , float time , AudioClip type = null){
		
		// Per-character delay: for example, 2 seconds over 40 characters gives 0.05 s each.
		float delayTime = time/text.Length;
		textElement.text = string.Empty;
		sound = type;


		if (isTyping) {
			stopTyping ();
		} 
		activeText = textElement;
		// Coroutines only run on an active object, so an inactive Text is cleared but stays blank
		// and is not marked as typing.
		isTyping = textElement.IsActive();
		if(textElement.IsActive())	textElement.StartCoroutine(SetText(textElement , text , delayTime));
			
	}
		

	private static IEnumerator SetText(Text textElement , string text , float characterDelay){
		
		for (int i = 0; i < text.Length; i++) {
			textElement.text += text [i];

			if (sound != null && audioManager != null) {
				audioManager.PlaySound (sound);
			}
			yield return new WaitForSeconds (characterDelay);

		}
		isTyping = false;
	}

	public static void stopTyping()
	{
		if (isTyping) {
			if (activeText != null) {
				activeText.StopAllCoroutines ();
			}

			isTyping = false;
		}

	}


	public void OnEnable(){
		audioManager = AudioManager.instance; 
		assignText ();
	}

	public void OnDisable()
	{
	}


	void assignText(){
		
		TypeText (GetComponent<Text> (), textToType, delayTime , typingSound);
	}

	public void AssignDelay(float del){
		delayTime = del;
	}

	public void AssignTextAndStartTyping(string text)
	{
		stopTyping ();

		TypeText(GetComponent<Text>() , text , delayTime , typingSound); 
	}
}
