/*
 * Moves collected gold into the resource storages one by one until all of it is stored or every
 * storage is full.
 */
using UnityEngine;

/// <summary>
/// Class for mine building.
/// </summary>
public class MineScript : ResourcesProducerScript
{
    public override void CollectResources()
    {
        ResourcesStorageScript[] s = BuildManagerScript.Instance.GetResourceStorages();

        float temp = 0f;
        foreach (ResourcesStorageScript storage in s)
        {
            // Produced goes in as gold with a zero wood amount; AddResources reduces Produced to
            // whatever the storage could not hold.
            storage.AddResources(ref Produced, ref temp);

            if (Produced <= 0f)
            {
                break;
            }
        }

        // Gold left over after all storages are full triggers the overflow handler.
        if (Produced > 0f)
        {
            OnStoragesOverflowed();
        }

        base.CollectResources();

        SoundManager.Instance.PlaySound(SoundManager.SoundName.GetGold);
    }
}
