/*
 * Load feeds each line of the text, with a tab separator, to the subclass's Parsing.
 */
using System.IO;

public abstract class TableBase
{
    public abstract void Clear();
    protected abstract void Parsing(string line, char separator);

    protected TableBase()
    {
    }

    ~TableBase()
    {
    }

    public void Load(string text)
    {
        StringReader sr = new StringReader(text);

        string line = null;
        // Empty lines still reach Parsing; only the end of the text stops the loop.
        while ((line = sr.ReadLine()) != null)
        {
            Parsing(line, '\t');
        }
        sr.Close();
    }
}
