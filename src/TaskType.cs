/// <summary>
/// Category of a task claim ("task_cate"); the activity chests are claimed as category 4.
/// </summary>
public enum TaskType
{
    Daily = 1,
}
