/// <summary>
/// Need or desire levels, ordered from most urgent (0) to plentiful (3).
/// </summary>
public enum NeedDesireEnum { NEED_IMMEDIATELY, RUNNING_LOW, CONTENT, PLENTIFUL }
