using System.Collections;
using System.Linq;
using TinyTween;
using TIO.Quests;
using UnityEngine;

/// <summary>
/// Plays a Quickdraw arrow flying from the shooter to the ability's target; outside combat it calls
/// the cutscene shot instead.
/// </summary>
internal class ShootArrowAnimHelper : MonoBehaviour
{
    private GameObject mArrow;

    private Vector3 mFireToPosition;

    private AbilityArrowShot mArrowAbility;

    public void TriggerShootArrowAtTargetAnim()
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            // This component is two levels below the unit's stage object.
            BaseUnitStageObject component = base.transform.parent.parent.gameObject.GetComponent<BaseUnitStageObject>();
            mArrow = Object.Instantiate((GameObject)Loader.Instance.LoadAsset("Prefabs/Combat/Objects/ArrowProjectile.prefab"));
            mArrow.transform.position = component.GetCenterOfCharacter().position + new Vector3(0f, 0f, 0f);
            mArrow.transform.localScale = new Vector3(-1f, 1f, 1f);
            mArrowAbility = component.CharacterClass.GetSkills().FirstOrDefault((BaseSkill s) => s.IdName == "Quickdraw") as AbilityArrowShot;
            mFireToPosition = mArrowAbility.FireAtPosition;
            Vector3 vector = mFireToPosition - mArrow.transform.position;
            // Degrees from radians; the extra 180 matches the sprite flip to -1 on x.
            float num = Mathf.Atan2(vector.y, vector.x) * 57.29578f;
            Quaternion quaternion = Quaternion.LookRotation(Vector3.forward);
            quaternion *= Quaternion.Euler(0f, 0f, num + 180f);
            mArrow.transform.localRotation = quaternion;
            StartCoroutine(DoArrowAnim());
        }
        else
        {
            QuestAndDialogueLoader.Instance.ShootTarget();
        }
    }

    public void TriggerShootArrowAtTargetAnimCutsceneVersion()
    {
        if (!CombatEngineTIO.Instance.IsCombatActive)
        {
            QuestAndDialogueLoader.Instance.ShootTarget();
        }
    }

    private IEnumerator DoArrowAnim()
    {
        Vector3Tween tween = new Vector3Tween();
        float num = Vector3.Distance(mArrowAbility.FireAtPosition, mArrow.transform.position);
        // Duration grows with distance at 1500 units per second: 750 units gives 0.5 s.
        tween.Start(mArrow.transform.position, mArrowAbility.FireAtPosition, num / 1500f, ScaleFuncs.Linear);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            mArrow.transform.position = tween.CurrentValue;
            yield return null;
        }
        // The hit is reported only after the arrow is removed.
        Object.DestroyImmediate(mArrow);
        mArrowAbility.TargetHitByArrow();
    }
}
