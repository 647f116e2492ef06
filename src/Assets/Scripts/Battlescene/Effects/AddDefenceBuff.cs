/*
 * Turns the buff's raw text into a unit source type and marks that type as defended in a caller's
 * dictionary.
 */
using System;
using System.Collections.Generic;

public class AddDefenceBuff : BuffScript
{
    public UnitsSourceTypes? BuffValue
    {
        get
        {
            object value;
            try
            {
                // Parsing runs on every property read, and unknown names throw into the catch
                // below.
                value = Enum.Parse(typeof(UnitsSourceTypes), BuffValueRaw);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e.Message);
                UnityEngine.Debug.LogError(string.Format("Type with name '{0}' not found in unit types!", BuffValueRaw));
                return null;
            }

            return (UnitsSourceTypes)(int)value;
        }
    }

    public virtual void ApplyEffect(ref Dictionary<UnitsSourceTypes, bool> defList)
    {
        // Dictionary.Add throws if that type is already present.
        if (BuffValue != null) defList.Add(BuffValue.Value, true);
    }
}
