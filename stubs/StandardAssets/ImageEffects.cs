/*
 * Stand-ins for the Standard Assets' image effects Vignetting and ContrastEnhance, not the assets
 * themselves: the renderer is not rebuilt, so they only hold the values that the scripts set.
 */
using UnityEngine;

public class Vignetting : MonoBehaviour {
  public float intensity, chromaticAberration, blur;
}

public class ContrastEnhance : MonoBehaviour {
  public float threshhold;
}
