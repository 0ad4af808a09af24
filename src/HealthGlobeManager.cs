/*
 * Declares private health and spirit rect transform fields, while Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HealthGlobeManager : MonoBehaviour
{
    private RectTransform mHealth;
    private RectTransform mSpirit;

   
    void Start()
    {      
     
    }

    void Update()
    {
        
    }

}
