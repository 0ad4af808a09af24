/// <summary>
/// Recruitment tuning: salary, duration and bonus int arrays, plus two float point-assignment
/// values.
/// </summary>
public class RecruitmentJsonObject
{
    public int[] Salary;
    public int[] Duration;
    public int[] Bonus;
    
    public float SalaryValuePointAssignment;
    public float DurationValuePointAssignment;
}
