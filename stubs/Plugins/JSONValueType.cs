// Stands in for Boomlagoon.JSON (the outside JSON library of the packets, tables and save data).
namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}
