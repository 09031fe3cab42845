/*
 * Load parses the whole text into mJson, then calls the subclass's Parsing, which reads from that
 * field.
 */
using Boomlagoon.JSON;

public abstract class TableBase_Json
{
    public abstract void Clear();
    protected abstract void Parsing();

    protected TableBase_Json()
    {
    }

    ~TableBase_Json()
    {
    }

    protected JSONObject mJson;

    public void Load(string text)
    {
        mJson = JSONObject.Parse(text);
        Parsing();
    }
}
