/*
 * Holds an injury's name, description and day counters, and ties it to the character passed to
 * Init; only the name and description are readable from outside.
 */
using UnityEngine;

public class BaseInjury
{
    protected string mName;
    protected string mDescription;
    protected int mNumDaysTillHealed;
    protected int mNumDaysWithInjury;
    protected BaseClass mCharacter;

    public string Name
    {
        get { return mName; }
    }

    public string Description
    {
        get { return mDescription; }
    }

    public void Init(BaseClass c)
    {
        mCharacter = c;
    }
}
