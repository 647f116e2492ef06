/*
 * Persistent singleton that parses location descriptions once and keeps the current location index
 * in PlayerData. It also re-initialises the location indicators listed for the current scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MapManagerScript : MonoBehaviour
{
    public static MapManagerScript Instance;
    public TextAsset XmlLocationDescriptions;
    public XML_LocationsRoot LocDescriptions;
    /// <summary>
    /// Cleared on every scene load, so entries from a previous scene are dropped.
    /// </summary>
    public List<LocationIndicator> LocIndicators = new List<LocationIndicator>();

    public int CurrentLocationIndex
    {
        get { return PlayerData.CurrentLocation; }
        set { PlayerData.CurrentLocation = value; }
    }

    private void InitGameData()
    {
        if (XmlLocationDescriptions == null)
        {
            Debug.LogError("No xml for loc descriptions!");
            return;
        }

        var ms = new MemoryStream(Encoding.UTF8.GetBytes(XmlLocationDescriptions.text));
        var reader = new StreamReader(ms);
        LocDescriptions = XML_Generator.DeXmlLocations(reader);
    }

    /// <summary>
    /// The first instance survives scene changes and parses the XML; later copies are destroyed.
    /// </summary>
    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            InitGameData();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Calls Init on each listed indicator so all of them refresh together.
    /// </summary>
    public void UpdateIndicators()
    {
        foreach (var locIndicator in LocIndicators)
        {
            locIndicator.Init();
        }
    }

    private void OnLevelWasLoaded()
    {
        LocIndicators.Clear();
    }
}
