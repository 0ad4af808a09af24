/*
 * Destroys the parent object, which takes this child with it.
 */
using UnityEngine;

class ExplodeIceAnimCallbackHelper : AnimCallbackHelper
{
    public override void DestroyParent()
    {
        Destroy(this.transform.parent.gameObject);
    }
}
