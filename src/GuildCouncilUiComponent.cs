/*
 * Fills one council member's panel. A null member hides the panel. Otherwise it sets the portrait,
 * a role title with its sprite, and the task button labels for battlemaster, emissary or
 * spymaster, hiding both buttons while that member is busy. It then sets the name, skill meter,
 * description, age and monthly cost shared by all roles.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GuildCouncilUiComponent : MonoBehaviour
{
    public TextMeshProUGUI Title;

    public TextMeshProUGUI Name;

    public TextMeshProUGUI Description;

    public TextMeshProUGUI Info;

    public TextMeshProUGUI InfoValues;

    public TextMeshProUGUI DetailsHeader;

    public TextMeshProUGUI CurrentTask;

    public TioPortraits Portrait;

    public TioMeter SkillMeter;

    public Button TaskButton1;

    public Button TaskButton2;

    public void Awake()
    {
        Info.SetText(I2.Loc.ScriptLocalization.tio_SkillAgeSalary);
        DetailsHeader.SetText(I2.Loc.ScriptLocalization.tio_TasksAndBonuses);
    }

    public void UpdateInfo(GuildCouncilMemberBase person)
    {
        if (person == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        Portrait.SetCharacter(person.Character);
        // Only these three roles are matched; any other member type keeps the title and buttons
        // from the previous call.
        if (person is GuildCouncilBattlemaster)
        {
            Title.SetText("<sprite name=\"battlemaster\">" + I2.Loc.ScriptLocalization.tio_Battlemaster);
            TaskButton1.GetComponentInChildren<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.tio_Teach);
            TaskButton2.GetComponentInChildren<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.tio_Discipline);
            GuildCouncilBattlemaster bm = person as GuildCouncilBattlemaster;
            // A battlemaster counts as busy while any character is learning or removing a trait.
            if (bm.CharactersLearningTraits.Count > 0 || bm.CharactersRemovingTraits.Count > 0)
            {
                TaskButton1.gameObject.SetActive(false);
                TaskButton2.gameObject.SetActive(false);
            }
            else
            {
                TaskButton1.gameObject.SetActive(true);
                TaskButton2.gameObject.SetActive(true);
            }
        }
        else if (person is GuildCouncilEmissary)
        {
            Title.SetText("<sprite name=\"emissary\">" + I2.Loc.ScriptLocalization.tio_Emissary);
            TaskButton1.GetComponentInChildren<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.tio_EmissaryTaskRelations);
            TaskButton2.GetComponentInChildren<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.tio_EmissaryTaskBribes);
            GuildCouncilEmissary bm2 = person as GuildCouncilEmissary;
            // An emissary counts as busy while working with a city or a house.
            if (bm2.CityWorkingWith != null || bm2.HouseWorkingWith != null)
            {
                TaskButton1.gameObject.SetActive(false);
                TaskButton2.gameObject.SetActive(false);
            }
            else
            {
                TaskButton1.gameObject.SetActive(true);
                TaskButton2.gameObject.SetActive(true);
            }
        }
        else if (person is GuildCouncilSpymaster)
        {
            Title.SetText("<sprite name=\"spymaster\">" + I2.Loc.ScriptLocalization.tio_Spymaster);
            TaskButton1.GetComponentInChildren<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.tio_SpymasterTaskDisrupt);
            TaskButton2.GetComponentInChildren<TextMeshProUGUI>().SetText(I2.Loc.ScriptLocalization.tio_SpymasterTaskPlots);
            GuildCouncilSpymaster bm3 = person as GuildCouncilSpymaster;
            if (bm3.HouseInfiltratedA != null || bm3.HouseWorkingAgainst != null)
            {
                TaskButton1.gameObject.SetActive(false);
                TaskButton2.gameObject.SetActive(false);
            }
            else
            {
                TaskButton1.gameObject.SetActive(true);
                TaskButton2.gameObject.SetActive(true);
            }
            // Runs after the busy check whatever its result, so only the spymaster's first task
            // button can ever be visible.
            TaskButton2.gameObject.SetActive(false);
        }
        Name.SetText(person.FirstLastName);
        // The label is Skill times 100: a Skill of 0.45 is labelled 45 and passed as the fill
        // value 0.45.
        SkillMeter.SetFillPercent((person.Skill * 100f).ToString(), person.Skill);
        Description.SetText(person.GetStatsDescriptionTextForCouncilScreen());
        // Age and monthly cost are placed on two lines to sit beside the Info labels set in Awake.
        InfoValues.SetText(person.GetAge() + "\n" + person.CostPerMonth);
        CurrentTask.SetText(person.GetCurrentTaskInfo());
    }
}
