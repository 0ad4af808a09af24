/*
 * Drives the arrow shown during the Quickdraw skill, most likely called by animation events. In
 * combat it creates an arrow at the shooter's center, aims it at the skill's FireAtPosition,
 * tweens it there at a fixed speed, then destroys it and tells the skill the target was hit.
 * Outside combat both entry points hand off to the quest loader's ShootTarget.
 */
using System.Collections;
using System.Linq;
using TinyTween;
using TIO.Quests;
using UnityEngine;

internal class ShootArrowAnimHelper : MonoBehaviour
{
    private GameObject mArrow;

    private Vector3 mFireToPosition;

    private AbilityArrowShot mArrowAbility;

    public void TriggerShootArrowAtTargetAnim()
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            // The stage object is taken from this object's grandparent, so the helper must sit two
            // levels below the unit's stage object.
            BaseUnitStageObject stageObject = base.transform.parent.parent.gameObject.GetComponent<BaseUnitStageObject>();
            mArrow = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/ArrowProjectile.prefab"));
            mArrow.transform.position = stageObject.GetCenterOfCharacter().position + new Vector3(0f, 0f, 0f);
            // The arrow sprite is mirrored on x, which is why 180 degrees is added to the aim
            // angle below.
            mArrow.transform.localScale = new Vector3(-1f, 1f, 1f);
            // Assumes the shooter has a skill named Quickdraw that is an AbilityArrowShot; its
            // FireAtPosition is the target point.
            mArrowAbility = stageObject.CharacterClass.GetSkills().FirstOrDefault((BaseSkill s) => s.IdName == "Quickdraw") as AbilityArrowShot;
            mFireToPosition = mArrowAbility.FireAtPosition;
            Vector3 toTarget = mFireToPosition - mArrow.transform.position;
            // Converts atan2 radians to degrees: a target straight up gives 90, then 270 after the
            // mirror offset.
            float angle = Mathf.Atan2(toTarget.y, toTarget.x) * 57.29578f;
            Quaternion rotation = Quaternion.LookRotation(Vector3.forward);
            rotation *= Quaternion.Euler(0f, 0f, angle + 180f);
            mArrow.transform.localRotation = rotation;
            StartCoroutine(DoArrowAnim());
        }
        else
        {
            // Outside combat the shot is handled by the quest or cutscene flow instead.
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
        float distance = Vector3.Distance(mArrowAbility.FireAtPosition, mArrow.transform.position);
        // Duration is distance divided by 1500, a constant speed: 750 units takes 0.5 seconds.
        tween.Start(mArrow.transform.position, mArrowAbility.FireAtPosition, distance / 1500f, ScaleFuncs.Linear);
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            mArrow.transform.position = tween.CurrentValue;
            yield return null;
        }
        // The hit is reported only after the arrow reaches the target and is removed.
        Object.DestroyImmediate(mArrow);
        mArrowAbility.TargetHitByArrow();
    }
}
