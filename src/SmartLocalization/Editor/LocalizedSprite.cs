/*
 * Replaces the Image's sprite with the texture localized under localizedKey. This happens on Awake
 * and after each language change, and OnDestroy unsubscribes only while a manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Image))]
	public class LocalizedSprite : MonoBehaviour 
	{
		public string localizedKey = "INSERT_KEY_HERE";
		// Use this for initialization
		void Awake () 
		{
			this.spriteObject = this.GetComponent<Image>();

			LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(LanguageManager.Instance);
		}

		void OnDestroy()
		{
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}

		void OnChangeLanguage(LanguageManager thisLanguageManager)
		{
			// The new rect takes its size from the current sprite's texture, so the Image must
			// already hold a sprite. The pivot is centered with one pixel per unit.
			this.spriteObject.sprite = Sprite.Create(LanguageManager.Instance.GetTexture(this.localizedKey) as Texture2D,
				                            new Rect(0, 0, this.spriteObject.sprite.texture.width, this.spriteObject.sprite.texture.height), new Vector2(0.5f, 0.5f), 1f);
		}

		private Image spriteObject;
	}
}
