using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the little normal text that pops up above your character's health bar when you're hit, get a crit, etc
/// </summary>
public class StatusText : MonoBehaviour
{
    /// <summary>
    /// Prefab locations for the various ones these days
    /// </summary>
    public static string STATUS_TEXT_PREFAB = "Prefabs/UI/Combat/StatusText.prefab";
    /// <summary>
    /// Each path is handed to Loader.Instance.LoadAsset when the matching piece is spawned in
    /// FixedUpdate or SpawnSlashBG.
    /// </summary>
    public static string COMBAT_DMG_TEXT_PREFAB = "Prefabs/UI/Combat/DamageText.prefab";
    public static string CRIT_TXT_PREFAB = "Prefabs/UI/Combat/CritStatusText.prefab";
    public static string CRIT_SLASH_PREFAB = "Prefabs/UI/Combat/CritSlash.prefab";
    public static string DAMAGE_SLASH_PREFAB = "Prefabs/UI/Combat/DamageSlash.prefab";
    public static string SMEAR_BG_PREFAB = "Prefabs/UI/Combat/SmearBG.prefab";

    public float mStartXOffset;
    public bool mHandleDeletionInAnim;
    public bool mSmearFadeOutAndRise;

    //movement speed 
    public float mSpeed = .7f;

    //duration
    public float mLife = 1.5f;

    //how much does it rise
    public float mRiseAmount = 20.0f;
    public float mStartYOffset = -20.0f;
    /// <summary>
    /// Sentinel meaning the animation has not started yet. The first FixedUpdate records the real
    /// starting y and spawns the slash, so the spawn happens only once.
    /// </summary>
    private float mStartingPos = -9999.0f;

    // normal, dmg, crit?
    public StatusEffectType mType = StatusEffectType.NORMAL;

    //timer
    public float mTimer = 0;

    // metadata for the health status tweener in playerhealth panel
    public string meta = "";

    // reference to the smear bg that fades away when we do
    private GameObject mSmear;

    private PlayerHealthbarOverlay mHealthbar;

    /// <summary>
    /// The ended event fires only for a living character that still has a stage object, so
    /// listeners never get it for the dead or despawned.
    /// </summary>
    public void OnDisable()
    {
        if (mHealthbar != null)
        {
            BaseClass character = mHealthbar.GetCharacter();
            // Assumes GetCharacter never returns null once a healthbar is set.
            if (character.IsAlive && character.StageObject != null)
            {
                // trigger this event for any callback that is listening
                EventManager.Instance.TriggerStatusTextEnded(character, meta);
            }
        }
    }

    /// <summary>
    /// call this immediately after spawning this status text so it can get the character's last known screen position
    /// </summary>
    /// <param name="healthbar"></param>
    public void SetHealthbar(PlayerHealthbarOverlay healthbar)
    {
        mHealthbar = healthbar;
    }

    /// <summary>
    /// if this popup is going to be chained off another animation, need a reference to 
    /// the transform of the child Text object to do that
    /// </summary>
    /// <returns></returns>
    public Transform GetTextfieldTransform()
    {
        // The prefab must have a child named exactly "Text", or Find returns null.
        return transform.Find("Text");
    }

    public float GetTextWidth()
    {
        float width = 0;
        // Works with either a legacy Text or a TextMeshProUGUI child. If neither is present, the
        // else branch throws.
        Text tField = transform.Find("Text").GetComponent<Text>();
        if (tField != null)
        {
            width = tField.preferredWidth;
        }
        else
        {
            width = transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().preferredWidth;
        }
        return width;
    }
    public void SetText(string s)
    {
        Text tField = transform.Find("Text").GetComponent<Text>();
        if (tField != null)
        {
            tField.text = s;
        }
        else
        {
            transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().SetText(s);

        }

    }
    /// <summary>
    /// Moves the whole healthbar overlay, not only this text, to the character's head on screen
    /// each frame. If the lookup throws, the overlay stays where it was.
    /// </summary>
    public void Update()
    {
        // if there is no healthbar we don't know where to render the status
        if (mHealthbar != null)
        {
            BaseClass character = mHealthbar.GetCharacter();
            if (character.IsAlive && character.StageObject != null)
            {
                try
                {
                    mHealthbar.transform.position = Utility.GetScreenPositionFromWorldPosition(character.StageObject.GetHeadOfCharacterWorldPos());
                }
                catch (Exception) { Debug.Log("couldn't find a character to put some status text"); }
            }
        }
    }

    /// <summary>
    /// fixed update holds the status effect animation!
    /// </summary>
    private void FixedUpdate()
    {
        // This is an exact compare against the sentinel. It stays valid because the field is only
        // ever assigned the sentinel or a recorded y.
        if (mStartingPos == -9999.0f)
        {
            mStartingPos = transform.localPosition.y;
            switch (mType)
            {
                case StatusEffectType.DMG_TXT:
                    {
                        GameObject impactObj = GameObject.Instantiate(Loader.Instance.LoadAsset(DAMAGE_SLASH_PREFAB), Vector3.zero, Quaternion.identity);
                        // The "_noPause" name suffix is kept on every spawned piece; it appears to
                        // be read by name elsewhere, so keep it.
                        impactObj.name += "_noPause";
                        impactObj.transform.SetParent(transform.parent, false);
                        // Putting the slash first among its siblings draws it behind this text.
                        impactObj.transform.SetAsFirstSibling();
                        // The slash prefab must carry its own StatusText, whose mStartYOffset is
                        // used to shift it. Without that component this line throws.
                        impactObj.transform.localPosition += new Vector3(0, impactObj.GetComponent<StatusText>().mStartYOffset, 0);
                        // Damage smears rise as they fade; crits never spawn a smear, so the flag
                        // does not matter there.
                        mSmearFadeOutAndRise = true;
                        
                        // need a little smear bg too
                        SpawnSlashBG();
                    }
                    break;
                case StatusEffectType.CRIT:
                    {
                        GameObject impactObj = GameObject.Instantiate(Loader.Instance.LoadAsset(CRIT_SLASH_PREFAB), Vector3.zero, Quaternion.identity);
                        impactObj.name += "_noPause";
                        impactObj.transform.SetParent(transform.parent, false);
                        impactObj.transform.SetAsFirstSibling();
                        impactObj.transform.localPosition += new Vector3(0, impactObj.GetComponent<StatusText>().mStartYOffset, 0);
                        // need a little smear bg too
                        SpawnSlashBG();
                    }
                    break;
            }
        }
        // mSpeed counts down by frame time and is clamped at 0; with the default 0.7 it reaches 0
        // after 0.7 s.
        mSpeed -= Time.deltaTime;
        if (mSpeed < 0)
            mSpeed = 0;

        // When the animation owns deletion, it must call EndOfAnimCallbackDestroy itself, or the
        // object lives forever.
        if (!mHandleDeletionInAnim)
        {
            mTimer += Time.deltaTime;
            if (mTimer >= mLife)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Delete yourself and your slash bg guy
    /// </summary>
    private void EndOfAnimCallbackDestroy()
    {
        // Starts the smear fade before this object goes away, so the smear is not left hanging.
        PlaySlashBGFadeOut();
        Destroy(gameObject);
    }

    /// <summary>
    /// early trigger next status text animate in
    /// </summary>
    private void EarlyTriggerNextStatusText()
    {
        // Called by animation event; needs SetHealthbar to have been called first.
        mHealthbar.ForceAdvanceToNextStatusText();
    }

    /// <summary>
    /// if this thing is active fade that guy out
    /// </summary>
    private void PlaySlashBGFadeOut()
    {
        if (mSmear != null)
        {
            string trigger = mSmearFadeOutAndRise?"fadeOutAndRise":"fadeOut";
            mSmear.GetComponent<Animator>().SetTrigger(trigger);
            // Clearing the reference makes a second fade call a no-op.
            mSmear = null;
        }
    }

    public void SpawnSlashBG()
    {
        // Crits never get a smear, and an existing smear is not replaced.
        if(mSmear == null && mType != StatusEffectType.CRIT)
        {
            float yOffsetFromSelf = 0;
            mSmear = GameObject.Instantiate(Loader.Instance.LoadAsset(SMEAR_BG_PREFAB), Vector3.zero, Quaternion.identity);
            mSmear.name += "_noPause";
            mSmear.transform.SetParent(transform.parent, false);
            mSmear.transform.SetAsFirstSibling();
            // The offset is taken from the smear's first child, which must hold a StatusText.
            // mSmear is then repointed to that child, because the child is the one with the
            // Animator that PlaySlashBGFadeOut triggers.
            mSmear.transform.localPosition += new Vector3(mStartXOffset, yOffsetFromSelf+mSmear.transform.GetChild(0).GetComponent<StatusText>().mStartYOffset, 0);
            mSmear = mSmear.transform.GetChild(0).gameObject;
        }
    }
}
