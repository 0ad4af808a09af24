/*
 * Lives while the world map's scourge-attack camera animation runs: Update waits for the animating
 * flag to turn true, then destroys this object once it turns false.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScourgeAttackScreen : InputHandlerBase
{
    private bool IsActive;

    public void Awake()
    {
        Hints = new List<HintObject>();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        HasSoloFocus = true;
    }

    public void Update()
    {
        if (!IsActive)
        {
            IsActive = WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera;
            return;
        }

        if (!WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera)
        {
            Destroy(gameObject);
        }
    }
}
