/*
 * Guild hall building tile: on wake it labels itself with its type and starting level, and a click
 * asks the guild UI manager to open that building's screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

class BuildingBase : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

    public GuildBuildingsType   mBuildingType;
    GuildBuildingBaseDetails    mBuildingBaseDetails;
    GuildUiManager              mGuildUiManager;
    Text                        mLevel;
    Text                        mName;

    public void Awake()
    {
        // An object tagged GuildHallUi carrying a GuildUiManager must already be in the scene when
        // this Awake runs.
        mGuildUiManager = GameObject.FindGameObjectWithTag("GuildHallUi").GetComponent<GuildUiManager>();
        mName = transform.Find("Name").GetComponent<Text>();
        mBuildingBaseDetails = new GuildBuildingBaseDetails { mType = mBuildingType };
        // The label is the enum name with its first six characters dropped, so every building type
        // name needs at least six characters.
        mName.text = this.mBuildingBaseDetails.mType.ToString().Substring(6);
        mLevel = transform.Find("Level").GetComponent<Text>();
        // The level shown comes from freshly created details, so it is their default mCurLevel.
        mLevel.text = "Level : " + this.mBuildingBaseDetails.mCurLevel;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        mGuildUiManager.ShowUiScreen(mBuildingType, true);
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }
}
