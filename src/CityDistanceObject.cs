/*
 * Pairs a city with a float distance value held for that city.
 */
using UnityEngine;

public class CityDistanceObject
{
    public float Distance;
    public CityDetails City;
}
