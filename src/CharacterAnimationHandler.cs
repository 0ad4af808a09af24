using System.Collections;
using UnityEngine;

public class CharacterAnimationHandler : MonoBehaviour {
    public BaseSkill AssociatedSkill;

    [SerializeField]
    public Material[] ExtraMaterials;
    private bool doTorinDeathStill = true;
    BaseClass mCharacter;
    BaseClass character
    {
        get
        {
            // Looked up the first time it is used, from the grandparent object, since the
            // character is not yet known in Awake.
            if (mCharacter == null) { mCharacter = CombatEngineTIO.Instance.GetCharacterClassFromObject(transform.parent.parent.gameObject); }
            return mCharacter;
        }
    }
    BaseUnitStageObject StageObject;

    public void Awake()
    {
        // The handler sits two levels below the stage object in the hierarchy.
        StageObject = transform.parent.parent.GetComponent<BaseUnitStageObject>();
    }

    /// <summary>
    /// Called when the attack animation gets to the frame where the attack should be registered
    /// </summary>
    public void OnAttackHit()
    {
        // The quest or dialogue system waits on this flag, so it is cleared even outside combat.
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCharacterAttackAnimToFinish = false;
        // An else binds to the nearest if, so OnAttackLanded runs only in combat when there is no
        // skill.
        if (CombatEngineTIO.Instance.IsCombatActive)
            if (AssociatedSkill != null)
                AssociatedSkill.PrepareDamage();
            else
                CombatEngineTIO.Instance.OnAttackLanded();


    }

    /// <summary>
    /// Moves the phase 3 spawn point to this character the first time it is called
    /// </summary>
    public void OnTorinPowerupEvent()
    {
        // if we got knocked down in the second phase, we don't wanna play the power up stuff and move the recruit spawn
        if (doTorinDeathStill)
        {
            // Later calls do nothing, so the spawn point moves only once.
            doTorinDeathStill = false;
            if(GameObject.Find("TorinPhase3Spawn"))
                GameObject.Find("TorinPhase3Spawn").transform.position = StageObject.transform.position;
        }
    }

    public void OnPlayChannelingAudio0()
	{
    	if (character != null) { character.PlayChannelingAbilityAudio(0); }
	}

    public void OnPlayChannelingAudio1()
    {
        if (character != null) { character.PlayChannelingAbilityAudio(1); }
    }


    /// <summary>
    /// Called when the Fighter mmakes a grunt
    /// </summary>
    public void OnVoice()
    {
        if (AssociatedSkill != null)
            AssociatedSkill.PlayCharacterVoice();
        else
            CombatEngineTIO.Instance.OnCharacterVoicePlay();

    }

    /// <summary>
    /// Called when the death animation stops playing
    /// </summary>
    public void OnDeathAnimFinishedPlaying()
    {
        // Both wait flags are cleared before the end-of-combat check, so the turn can move on.
        CombatEngineTIO.WaitingOnDeathAnim = false;
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCharacterAnimToFinish = false;
        // we need to do this, becauswe despite the character controller setting up PlayDeathAnimation in a coroutine
        // we are waiting until combat has officially ended to destroy the objects
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            bool EnemiesAreStillAlive = false;
            foreach (BaseEnemy c in CombatEngineTIO.Instance.GetEnemies())
            {
                if (c.IsAlive)
                {
                    EnemiesAreStillAlive = true;
                    break;
                }
            }

            if (!EnemiesAreStillAlive)
            {
                // The last enemy death anim moves to the next turn, which lets combat end.
                CombatEngineTIO.Instance.GoToNextTurn(CombatEngineTIO.Instance.GetCurrentCharactersTurn(), 0);
            }
        }
    }

    private bool WeEndedOurTurnGracefully = false;
    /// <summary>
    /// Don't advance the turn yet - the ability will do it
    /// </summary>
    public void OnAnimFinishedButDontAdvanceTurn()
    {
        // Marks that the ability will end the turn itself, so the fallback check must not do it
        // again.
        WeEndedOurTurnGracefully = true;
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCharacterAnimToFinish = false;
    }

    /// <summary>
    /// An animation can callback to a special method in the combat engine
    /// </summary>
    public void OnMiscCallbackForAbility()
    {
        if (AssociatedSkill != null)
            AssociatedSkill.MiscCallback();
        else
            CombatEngineTIO.Instance.OnMiscCallbackForAbility();
    }

    /// <summary>
    /// AttackAnim0 is listed twice, which leaves the result unchanged because the loop only waits
    /// while the state matches.
    /// </summary>
    string[] animationnames = new string[] { "AttackAnim0", "AttackAnim0", "AttackAnim1", "AttackAnim2", "AttackAnim3", "AttackAnim4", "AttackAnim5", "AttackAnim6" };
    public void CheckIfWeNeedToEndTurn()
    {
    }

    IEnumerator _checkForEndTurn()
    {
        // After a 2-second grace delay, wait while any attack state is playing, then end the turn
        // only if no one has ended it yet.
        yield return new WaitForSeconds(2);
        for (int i = 0; i < animationnames.Length; i++)
        {
            while (character.StageObject.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName(animationnames[i]))
                yield return true;
        }
        // Tempest is always treated as already ended, so this check never completes it.
        if(AssociatedSkill is AbilityTempest)
        {
            WeEndedOurTurnGracefully = true;
        }
        if (!WeEndedOurTurnGracefully)
            OnAnimComplete();
    }

    public void OnAnimComplete()
    {
        Debug.Log("OnAnimComplete");
        // Set to true before the completion callbacks run.
        CombatEngineTIO.Instance.AbilityIsAnimating = true;
        WeEndedOurTurnGracefully = true;
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCharacterAnimToFinish = false;
        if (CombatEngineTIO.Instance.IsCombatActive)
            if (AssociatedSkill != null)
                AssociatedSkill.OnAttackAnimComplete();
            else
                CombatEngineTIO.Instance.OnAttackAnimComplete();
    }

    /// <summary>
    /// Called when we should play our generic attack sound as the animation is just first starting
    /// </summary>
    public void OnPlayAudio()
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            if (AssociatedSkill != null)
                AssociatedSkill.OnPlayAudio();
            else
                CombatEngineTIO.Instance.OnPlayAudio();
        }
        else
            StageObject.PlaySoundBasedOnLastTriggerUsed(false);
    }


    /// <summary>
    /// Called when we should play our generic getting hit sound as the animation is really getting hit
    /// </summary>
    public void OnPlayGetHitAudio()
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            if (AssociatedSkill != null)
                AssociatedSkill.PlayHitLandedSound();
            else
                CombatEngineTIO.Instance.OnPlayGetHitAudio();
        }
        else
            StageObject.PlaySoundBasedOnLastTriggerUsed(true);
    }

    /// <summary>
    /// Called when we should show the death icon over the player who just died
    /// </summary>
    public void OnShowDeathIcon()
    {
        if (character != null && character.StageObject != null)
        {
            GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/DeathIcon/DeathIcon.prefab"), character.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
        }
    }

    public void OnStep()
    {
        TioDungeons.Instance.PlayWalkSound(StageObject);
    }

    public void OnIdle()
    {
    }

    int timesDeathCalled = 0;
    public void OnDeathBleedAnim()
    {
        timesDeathCalled += 1;
    }
}
