/*
 * Gives the particle renderer the sprite's sorting layer and order whenever enabled.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
    void OnEnable()
    {
        var sr = GetComponent<SpriteRenderer>();
        GetComponent<ParticleSystemRenderer>().sortingLayerID = sr.sortingLayerID;
        GetComponent<ParticleSystemRenderer>().sortingOrder = sr.sortingOrder;
    }

}
