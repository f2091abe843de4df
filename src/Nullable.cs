/*
 * Lets a Nullable instance be used directly as a condition; it is true when the instance is not
 * null.
 */
using UnityEngine;

public class Nullable
{
    static public implicit operator bool(Nullable o)
    {
        return o != null;
    }

}
