/*
 * Base class for clickable world-map destinations; it owns the overhead label and the hover
 * outline. Enabling the object starts UpdateWhenLoaded, which waits for quest and dynamic data and
 * creates a label prefab under the "UiTop" object if none exists. It then shows the enter button
 * on the guild's destination node and positions the label. Subclasses override that coroutine to
 * choose their own prefab. Hovering outlines dungeon markers and frames the label; leaving removes
 * both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;
using UnityEngine.EventSystems;

public class TravelDestinationObj : TravelPathNode
{
	private bool IsAnimating;
	private bool IsWaitingToAnimate;

	/// <summary>
	/// Does not call base.Start, so destinations show their sprite and skip TravelPathNode's event
	/// registration and trigger box.
	/// </summary>
	protected override void Start()
	{
		var a = base.GetComponent<SpriteRenderer>();
		if (a != null)
		{
			a.enabled = true;
		}
	}

	public bool ShowOverheadUi = true;
	protected bool AllowDefaultOverheadText = true;

	public virtual void AttemptToEnter()
	{

	}

    public virtual void OnEnable()
    {
	    this.UpdateTextAndStuff(false);
    }

	private string mName = "";
    public virtual string Name
    {
        get { return this.mName; }
		set { this.mName = value; }
    }

    private string mUniqueId = "";

    public virtual string UniqueId
    {
        get { return this.mUniqueId; }
        set { this.mUniqueId = value; }
    }

    /// <summary>
    /// Each call starts another coroutine, so repeated enables or hovers can run several at once.
    /// </summary>
    protected virtual void UpdateTextAndStuff( bool updateNow = false )
	{
		base.StartCoroutine( this.UpdateWhenLoaded(updateNow) );
	}

	public void RefreshOverheadTextAndGraphics()
	{
		this.UpdateTextAndStuff();
	}

	protected OverheadText mOverheadText;
	protected virtual IEnumerator UpdateWhenLoaded(bool updateNow = false)
	{
		while (QuestAndDialogueLoader.IS_FULLY_LOADED == false || DynamicDataManager.Instance.FinishedLoading == false)
		{
			yield return null;
		}

		// Without updateNow, the label waits an extra half second after loading completes.
		if (!updateNow)
		{
			yield return new WaitForSeconds(0.5f);
		}

		if (mOverheadText == null && AllowDefaultOverheadText && ShowOverheadUi)
		{
			// Faction stage objects get a faction label only when ShowFlag is set; otherwise no
			// default label is made.
			if (this is WorldFactionStageObject)
			{
				if ((this as WorldFactionStageObject).ShowFlag)
				{
					mOverheadText = ((GameObject)GameObject.Instantiate(
					    Loader.Instance.LoadAsset("Prefabs/WorldMap/Misc/FactionOverheadText.prefab"),
                        GameObject.FindGameObjectWithTag("UiTop").transform)
					).GetComponent<OverheadText>();
				}
			}
			else
			{
				mOverheadText = ((GameObject)GameObject.Instantiate(
                    Loader.Instance.LoadAsset("Prefabs/WorldMap/Misc/OverheadText.prefab"),
                    GameObject.FindGameObjectWithTag("UiTop").transform)
				).GetComponent<OverheadText>();
			}
			if (mOverheadText != null)
			{
				mOverheadText.ShowFrame(false);
				// As the first sibling, the label draws behind the other children of UiTop.
				mOverheadText.transform.SetAsFirstSibling();
			}
		}

		// Only the node the guild is heading to shows its enter button.
		if (GuildManager.Instance.DestinationNode == this)
		{
		    this.ShowEnterButton( true );
		}

		if (mOverheadText != null)
		{
			mOverheadText.SetText(this, this.transform.position);
		}
	}

	public void SetOverheadTextAlphaIsVisible(bool vis)
	{
		if (mOverheadText != null)
		{
			if (vis)
			{
				mOverheadText.FadeIn();
			}
			else
			{
				mOverheadText.FadeOut();
			}
		}
	}

	protected virtual void OnDisable()
	{
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		ShowOverhead(false);
	}

    protected void ShowOverhead(bool checkForDestRequirements)
    {
        // Hover feedback appears only for clickable nodes while the party is not travelling; it
        // refreshes the label immediately, with no delay.
        if (this.CanClickToTravelTo && !WorldInfo.Instance.WorldMap.IsTraveling)
        {
            this.ShowOutline();
            this.UpdateTextAndStuff(true);
            if (this.mOverheadText != null)
            {
                this.mOverheadText.ShowFrame(true);
            }
        }
    }

	protected void ShowOutline()
	{

		// Only dungeon-type markers get an outline. Each qualifying hover instantiates a new one,
		// and OnPointerExit destroys the latest.
		if( this is DungeonTravelDestinationObj )
		{
			this.mOutline = GameObject.Instantiate(GlobalPrefabs.Instance.ObjectOutline, Vector3.zero, Quaternion.identity);
			this.mOutline.transform.SetParent(this.transform, false);
		}
	}

	protected GameObject mOutline;

	protected virtual bool DestinationAllowedTravelTo()
	{
		var map = WorldInfo.Instance.WorldMap;
		// An empty allow-list permits every destination. With the list ["Alpha"], only a node
		// named "Alpha" passes.
		if (map.DestinationsAllowedTravel.Count > 0 && !map.DestinationsAllowedTravel.Contains(this.Name))
		{
			return false;
		}
		return true;
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		if (this.mOutline != null)
		{
			Destroy(this.mOutline);
		}
		if (this.mOverheadText != null)
		{
			this.mOverheadText.ShowFrame(false);
		}
	}

	public void DestroyOverheadText()
	{
		if(this.mOverheadText != null)
		{
			GameObject.Destroy(this.mOverheadText.gameObject);
			this.mOverheadText = null;
		}
	}

    public void ShowEnterButton( bool vis )
    {
	    if( this.mOverheadText != null )
	    {
	    	this.mOverheadText?.ShowEnterButton( vis );
	    }
    }

	public virtual void OnTriggerEnter2D(Collider2D col)
	{

	}
}
