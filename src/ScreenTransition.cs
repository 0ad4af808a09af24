/*
 * Fades this object's Image from opaque black to clear once the first scene has loaded, then
 * destroys itself. Raycasts are switched off before fading so the image stops catching input.
 */
using System.Collections;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;
using UnityEngine.UI;

public class ScreenTransition : MonoBehaviour
{
    void Awake()
    {
        StartCoroutine(_doTransition());
    }
    
    IEnumerator _doTransition()
    {
        // wait for the first scene to load then start playing the transition
        while (!QuestAndDialogueLoader.IS_FULLY_LOADED)
        {
            yield return null;
        }
        
        var img = GetComponent<Image>();
        img.raycastTarget = false;
        
        TinyTween.FloatTween alphaTween = new TinyTween.FloatTween();
        
        // Alpha runs from 1 to 0 over two seconds with a sine ease-in, and the colour is rebuilt
        // as black each frame.
        alphaTween.Start(1, 0, 2f, TinyTween.ScaleFuncs.SineEaseIn);
        while (alphaTween.State == TinyTween.TweenState.Running)
        {
            alphaTween.Update(Time.deltaTime);
            img.color = new Color(0, 0, 0, alphaTween.CurrentValue);
            yield return null;
        }
        
        Destroy(this.gameObject);
    }
}
