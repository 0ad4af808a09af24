/*
 * One row of a civilian list: it shows a worker's name, age, job and skills, and shows a hire
 * button only while the worker has no job. Hiring gives the worker the job selected on the parent
 * CivilianScreen and raises the hired event. SetCivilian must be called after Awake has cached the
 * text and button components.
 */
using UnityEngine;
using UnityEngine.UI;

public class CivilianUiDetails : MonoBehaviour {

    Worker mWorker;
    Text mLabel, mSkills;
    Button mHireButton;

    public void Awake ()
    {
	    mLabel = this.gameObject.GetComponent<Text>();
        mSkills = transform.Find("Skills").gameObject.GetComponent<Text>();
        mHireButton = transform.Find("Button").gameObject.GetComponent<Button>();
    }

    public void SetCivilian(ref Worker worker)
    {
        mWorker = worker;
        UpdateStatus();
    }

    private void UpdateStatus()
    {
        // Unemployed workers get the hire button; employed ones instead show their job after the
        // age.
        if (mWorker.CurrentJob == JobEnum.NONE)
        { 
            mLabel.text = mWorker.FirstLastName + "   |   Age: " + mWorker.CurrentAge + " years old";
            mHireButton.gameObject.SetActive(true);
        }
        else
        { 
            mLabel.text = mWorker.FirstLastName + "   |   Age: " + mWorker.CurrentAge + " years old   |    " + mWorker.CurrentJob.ToString();
            mHireButton.gameObject.SetActive(false);
        }

        mSkills.text = "Skills: " ;
        // Only skill values 0 to 9, cast to the enum, are checked, and skills at zero or below are
        // left out.
        for (int i = 0; i < 10; i++)
        {
            WorkerSkillsEnum iSkill = (WorkerSkillsEnum)i;

            int skillValue = mWorker.GetSkillValue(iSkill);
            SkillAmbition ambition = mWorker.GetSkillAmbition(iSkill);
            if (skillValue > 0)
            {
                mSkills.text += iSkill.ToString() + " = " + skillValue;

                // Ambition is marked right after the value: Low adds -, High adds +, Gifted adds
                // ++, anything else adds nothing; e.g. a value of 3 with High ambition gives "Name
                // = 3+ | ".
                if (ambition == SkillAmbition.Low)
                {
                    mSkills.text += "-";
                }
                else if (ambition == SkillAmbition.High)
                {
                    mSkills.text += "+";
                }
                else if (ambition == SkillAmbition.Gifted)
                {
                    mSkills.text += "++";
                }
                mSkills.text += " | ";
            }
        }
    }

    public void HireClicked()
    {
        // The job comes from the CivilianScreen on the parent transform, so this row must sit
        // directly under it.
        JobEnum wantToBeJob = transform.parent.GetComponent<CivilianScreen>().CurrentJob;
        mWorker.CurrentJob = wantToBeJob;
        EventManager.Instance.TriggerOnNewEmployeeHired(ref mWorker, wantToBeJob);   
    }
}
