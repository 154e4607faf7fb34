/// <summary>
/// Dispatch limits at one account level: the longest trip in minutes and how many creatures go.
/// </summary>
public class DispatchDB
{
    public int Minutes;
    public int AllowCount;
}
