/*
 * Drives combat weather visuals. SetWeather turns every effect object off, then turns on the ones
 * named by a list of conditions and sets the global 2D light's intensity. StartWeather and
 * StopWeather show or hide the shared Container holding the effects. Heavy snow, blizzard and fog
 * effects depend on the VFX system option, and fire embers also start a looping ambience, which is
 * stopped when this component is disabled.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using System.Collections.Generic;

public class CombatWeather : MonoBehaviour
{
    [SerializeField]
    GameObject SnowLight, SnowHeavy, SnowBlizzard, SnowFogOnly, FireEmbers, MediumDarkFog, Container;

    [SerializeField]
    Light2D GlobalLight;

    private void OnDisable()
    {
        // Skips the call when the sound singleton instance is null.
        FModSounds.Instance?.StopSound();
    }

    //-------------------------------------------------------------------
    public void StartWeather()
    {
        Container.SetActive(true);
    }

    //-------------------------------------------------------------------
    public void StopWeather()
    {
        Container.SetActive(false);
    }

    //-------------------------------------------------------------------
    public void SetWeather(List<WeatherConditions> weather)
    {
        // Resetting all six first clears any effect missing from the new list; an empty list
        // leaves every effect off and the light intensity unchanged.
        SnowLight.SetActive(false);
        SnowHeavy.SetActive(false);
        SnowBlizzard.SetActive(false);
        SnowFogOnly.SetActive(false);
        FireEmbers.SetActive(false);
        MediumDarkFog.SetActive(false);

        for (int i = 0; i < weather.Count; i++)
        {
            switch(weather[i])
            {
                case WeatherConditions.Daytime:
                    // If several lighting conditions are listed, the last one in the list decides
                    // the intensity.
                    GlobalLight.intensity = 1.0f;
                    break;
                case WeatherConditions.Nighttime:
                    GlobalLight.intensity = 0.5f;
                    break;
                case WeatherConditions.LowerLight:
                    GlobalLight.intensity = 0.8f;
                    break;
                case WeatherConditions.SnowBlizzard:
                    {
                        // When VFX is not 1, the blizzard falls back to the light snow effect, and
                        // heavy snow does the same.
                        if (GlobalPrefabs.Instance.SystemOptions.VFX == 1)
                            SnowBlizzard.SetActive(true);
                        else
                            SnowLight.SetActive(true);
                        break;
                    }
                case WeatherConditions.SnowHeavy:
                    {
                        if (GlobalPrefabs.Instance.SystemOptions.VFX == 1)
                            SnowHeavy.SetActive(true);
                        else
                            SnowLight.SetActive(true);
                        break;
                    }
                case WeatherConditions.SnowLight:
                    SnowLight.SetActive(true);
                    break;
                case WeatherConditions.SnowFogOnly:
                    {
                        // Fog effects have no fallback and stay off unless VFX is 1.
                        if (GlobalPrefabs.Instance.SystemOptions.VFX == 1)
                            SnowFogOnly.SetActive(true);
                        break;
                    }
                case WeatherConditions.FireEmbers:
                    {
                        FModSounds.Instance.PlayAmbience(FModEvents.InfernoLooping);
                        FireEmbers.SetActive(true);
                    break;
                    }
                case WeatherConditions.MediumDarkFog:
                    {
                        if (GlobalPrefabs.Instance.SystemOptions.VFX == 1)
                            MediumDarkFog.SetActive(true);
                        break;
                    }
            }
        }
    }
}
