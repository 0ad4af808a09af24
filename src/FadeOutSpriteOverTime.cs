/*
 * Fades a sprite out and then destroys its object: one second after StartFadeOut the Rigidbody2D
 * is stopped and made kinematic, then after TimeDelay more the alpha falls linearly from 1 to 0
 * over TimeToFadeOut while the colour channels stay unchanged. Example: TimeDelay 0 with the
 * default 0.5 destroys the object 1.5 s after the start.
 */
using System.Collections;
using TinyTween;
using UnityEngine;

public class FadeOutSpriteOverTime : MonoBehaviour
{
    [SerializeField] private float TimeToFadeOut = 0.5f;
    [SerializeField] private SpriteRenderer Image;
    [SerializeField] private bool LayerIsLocked;
    [SerializeField] private bool AutoFadeOut;

    [SerializeField] private float TimeDelay;
    
    public void Awake()
    {
        if(Image == null)
        {
            Image = GetComponent<SpriteRenderer>();
        }

        if(!LayerIsLocked && transform.parent == null)
        {
            // Random.Range with int bounds excludes 3, so root objects land on DestructibleLayer0,
            // 1 or 2.
            gameObject.layer = LayerMask.NameToLayer("DestructibleLayer" + UnityEngine.Random.Range(0, 3));
        }

        if(AutoFadeOut)
        {
            StartFadeOut();
        }
    }

    public void StartFadeOut()
    {
        StartCoroutine(FadeOut(Image));
    }

    private IEnumerator FadeOut(SpriteRenderer OtherImage)
    {
        yield return new WaitForSeconds(1);
        // Needs a Rigidbody2D on this object; without one r is null and the next line throws.
        Rigidbody2D r = GetComponent<Rigidbody2D>();
        r.velocity = Vector2.zero;
        r.freezeRotation = true;
        r.isKinematic = true;
        FloatTween alpha = new FloatTween();
        
        yield return new WaitForSeconds(TimeDelay);

        alpha.Start(1, 0, TimeToFadeOut, ScaleFuncs.Linear);
        while (alpha.State == TweenState.Running)
        {
            alpha.Update(Time.deltaTime);
            OtherImage.color = new Color(OtherImage.color.r, OtherImage.color.g, OtherImage.color.b, alpha.CurrentValue);
            yield return null;
        }

        Object.Destroy(gameObject);
    }
}
