/*
 * Holds a shrine's reward, name, description, type, value, value text and an active flag that
 * defaults to true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShrineData
{
    public ShrineReward Reward;
    public string Name;
    public string Description;
    public string Type;
    public float Value;
    public string ValueString = "";
    public bool IsActive = true;
}
