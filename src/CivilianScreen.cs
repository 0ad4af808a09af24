/*
 * Shows civilian rows as children of this screen and hands visibility back to the GuildUiManager
 * on close. UpdateCivilianList records the job and, for each worker in its list with JobEnum.NONE
 * and a matching building, adds a CivilianUi prefab row. CloseCivilianScreen destroys every row,
 * and a hire event closes the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CivilianScreen : BaseGuildHallUiScreen
{
    private List<CivilianUiDetails> mCivilianDetails = new List<CivilianUiDetails>();
    private Text mNameText;
    private JobEnum mCurrentJob;
    public JobEnum CurrentJob
    {
        get { return mCurrentJob; }
    }
    private GuildBuildingsType mCurrentBuilding;

    //Index of the employee to hire
    public int HiringEmployeeIndex { get; set; }
    public override void Awake()
    {
        base.Awake();
        mNameText = transform.Find("Name").GetComponent<Text>();
        mNameText.text = "Civilians";
    }

    public void UpdateCivilianList(JobEnum job, GuildBuildingsType building)
    {
        List<Worker> employees = new List<Worker>();
        mCurrentJob = job;
        for (int i = 0; i < employees.Count; ++i)
        {
            if (employees[i].CurrentJob == JobEnum.NONE && employees[i].JobBuilding == building)
            {
                // Rows stack downward 55 units apart from y -100 at x 42, so the third row (Count
                // 2) sits at y -210.
                GameObject civilian = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/GuildHall/CivilianUi.prefab"), new Vector3(42, -100 - (mCivilianDetails.Count * 55)), Quaternion.identity);
                // Passing false keeps the spawn position local to this screen rather than in world
                // space.
                civilian.transform.SetParent(transform, false);
                CivilianUiDetails details = civilian.GetComponent<CivilianUiDetails>();
                Worker worker = employees[i];
                details.SetCivilian(ref worker);
                mCivilianDetails.Add(details);
            }
        }
    }

    public void CloseCivilianScreen()
    {
        mGuildUiManager.ShowCurrentScreen();
        // Passing false re-activates the previously current screen and deactivates this one.
        mGuildUiManager.ShowCivilianList(false, mCurrentJob, mCurrentBuilding);
        for (int i = 0; i < mCivilianDetails.Count; ++i)
        {
            Destroy(mCivilianDetails[i].gameObject);
        }

        // Emptying the list makes the next UpdateCivilianList place its first row at y -100 again.
        mCivilianDetails.Clear();
    }

    public override void NewEmployeeHired(ref Worker worker, JobEnum job)
    {
        CloseCivilianScreen();
    }
}
