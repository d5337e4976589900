/// <summary>
/// 任务类型, as GameUiLayer.getTaskTitle numbers them.
/// </summary>
public enum TaskType
{
    PICK_UP_ITEMS = 3
}
