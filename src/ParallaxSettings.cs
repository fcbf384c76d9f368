/*
 * Holds per-object parallax offset, speed and an enable flag as inspector fields.
 */
using UnityEngine;
using Jalronia.Parallax;

public class ParallaxSettings : MonoBehaviour
{
    public Vector2 parallaxOffset;
    public Vector2 parallaxSpeed;
	public bool ShouldParallax;
  
}
