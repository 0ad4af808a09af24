/// <summary>
/// Links a mentor and a student with the mentorship's start and end days; the end day defaults to
/// -1. Saving stores both characters' unique ids as strings, and loading resolves them through
/// RealmSimManager.FindCharacter before reading the days in the same order.
/// </summary>
public class GuildMentorObject {
    public BaseClass Mentor;
    public BaseClass Student;

    public int StartDayOfMentorship;
    public int EndDayOfMentorship = -1;

    public void SaveData(ES2Writer writer) {
        writer.Write(Mentor.UNIQUE_ID.ToString());
        writer.Write(Student.UNIQUE_ID.ToString());
        writer.Write(StartDayOfMentorship);
        writer.Write(EndDayOfMentorship);
    }

    public void LoadData(ES2Reader reader) {
        string lMentorId = reader.Read<string>();
        string lStudentId = reader.Read<string>();

        Mentor = RealmSimManager.Instance.FindCharacter((ShortGuid)lMentorId);
        Student = RealmSimManager.Instance.FindCharacter((ShortGuid)lStudentId);

        StartDayOfMentorship = reader.Read<int>();
        EndDayOfMentorship = reader.Read<int>();
    }
}
