/*
 * Holds the scroll type and source value shared by every effect; InstantCast passes the source on
 * along with its damage.
 */
using UnityEngine;

public class ScrollScript
{
    public ScrollType TypeId;
    public UnitsSourceTypes Source;

    public ScrollScript() { }

    public ScrollScript(ScrollType typeId, UnitsSourceTypes source)
    {
        TypeId = typeId;
        Source = source;
    }
}
