/*
 * Makes a Light flicker by sampling Perlin noise along time at a random row and mapping the sample
 * onto the range between the minimum and maximum intensity.
 */
using UnityEngine;

public class LowPolyRocks_FireLightControl : MonoBehaviour
{
    [Range(0F, 8F)]
    public float minIntensity = 1.5f;
    [Range(0F, 8F)]
    public float maxIntensity = 2.5f;

    Light fireLight;

    float randomValue;

	void Start ()
    {

        fireLight = GetComponent<Light>();

        // A random row per light keeps several lights from flickering in step.
        randomValue = Random.Range(0f, 65000f);

	}
	
 
	void Update ()
    {

        float flickering= Mathf.PerlinNoise(randomValue, Time.time);

        fireLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, flickering);

	}
}
