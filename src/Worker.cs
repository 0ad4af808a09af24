/// <summary>
/// A worker with a job, a building, a name and an age. It holds one skill value and one ambition
/// per WorkerSkillsEnum entry before Count, indexed by casting the skill. Values start at 0 and
/// ambitions at Normal.
/// </summary>
public class Worker
{
    public JobEnum CurrentJob = JobEnum.NONE;
    public GuildBuildingsType JobBuilding;
    public string FirstLastName = "";
    public int CurrentAge;

    private int[] mSkillValues = new int[(int)WorkerSkillsEnum.Count];
    private SkillAmbition[] mSkillAmbitions = new SkillAmbition[(int)WorkerSkillsEnum.Count];

    public Worker()
    {
        for (int i = 0; i < mSkillAmbitions.Length; i++)
        {
            mSkillAmbitions[i] = SkillAmbition.Normal;
        }
    }

    public int GetSkillValue(WorkerSkillsEnum skill)
    {
        return mSkillValues[(int)skill];
    }

    public SkillAmbition GetSkillAmbition(WorkerSkillsEnum skill)
    {
        return mSkillAmbitions[(int)skill];
    }
}
