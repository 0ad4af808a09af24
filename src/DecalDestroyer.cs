/*
 * Destroys its own GameObject lifeTime seconds after Start begins, five seconds unless set
 * otherwise in the Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5f;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }

}
