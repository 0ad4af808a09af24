/*
 * Runs the inn screen. On enable it takes sole input focus, closes on Cancel, fills the recruit
 * list from the current city and shows navigation hints. Choosing a row opens recruit
 * negotiations, and closing destroys the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class TownInnScreen : InputHandlerBase
{
    [SerializeField] private TioScrollRect RecruitList;
    [SerializeField] private GameObject RecruitListItemPrefab;

    public override void OnEnable()
    {
        base.OnEnable();
        AddCloseOnCancel();
        HasSoloFocus = true;
        BuildLists();
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("MoveAlt", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Select"));
        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();
    }

    public void BuildLists()
    {
        foreach (Transform item in RecruitList.content.transform)
        {
            // Old rows are destroyed only at the end of the frame, so for that frame they still
            // sit beside the new ones in the content.
            Destroy(item.gameObject);
        }
        CityDetails city = GuildManager.Instance.GetCurrentCity();
        if (city == null)
            return;
        foreach (PlayerBaseClass recruit in city.PotentialRecruits)
        {
            GameObject row = Instantiate(RecruitListItemPrefab, RecruitList.content.transform);
            row.GetComponent<RecruitCompactListItem>().SetCharacter(recruit, this);
        }
    }

    public override void SelectItem(GridListItem item)
    {
        GuildManager.Instance.ShowNewRecruitNegotiationsScreen((item as RecruitCompactListItem).Character);
    }

    protected override void OnCloseButton()
    {
        base.OnCloseButton();
        Destroy(gameObject);
    }
}
