/*
 * Moves collected wood into the resource storages one by one until all of it is stored or every
 * storage is full.
 */
using UnityEngine;

public class SawmillScript : ResourcesProducerScript
{
    public override void CollectResources()
    {
        ResourcesStorageScript[] s = BuildManagerScript.Instance.GetResourceStorages();

        float temp = 0f;
        foreach (ResourcesStorageScript storage in s)
        {
            // Produced goes in as wood this time, with temp as the zero gold amount.
            storage.AddResources(ref temp, ref Produced);

            if (Produced <= 0f)
            {
                break;
            }
        }

        // Any wood left after the last storage triggers the overflow handler.
        if (Produced > 0f)
        {
            OnStoragesOverflowed();
        }

        base.CollectResources();

        SoundManager.Instance.PlaySound(SoundManager.SoundName.GetWood);
    }
}
