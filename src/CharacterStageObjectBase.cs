/*
 * Each frame sets z to y times 0.01 (y 3 gives z 0.03), so depth follows height.
 */
using UnityEngine;

public class CharacterStageObjectBase : BaseMouseOverObject
{
  private Transform mRenderTrans;

  private void Start() => mRenderTrans = this.transform;

  private void Update()
  {
    mRenderTrans.position = new Vector3(mRenderTrans.position.x, mRenderTrans.position.y, mRenderTrans.position.y * 0.01f);
  }
}
