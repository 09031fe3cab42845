/// <summary>
/// One analytics event: category, action, an optional label and a value.
/// </summary>
public class GAEvent
{
    public string Category;
    public string Action;
    public string Label;
    public int Value;

    public GAEvent(string category, string action, string label = null, int value = 0)
    {
        Category = category;
        Action = action;
        Label = label;
        Value = value;
    }
}
