/*
 * Loads the bilingual text table once from the Resources folder and returns strings by key, in
 * Russian or English depending on the device language.
 */
using System.IO;
using System.Text;
using UnityEngine;

public static class LocalizationManager
{
    private static readonly XML_LocalizationRoot LocalizationData;

    static LocalizationManager()
    {
        var xmlData = UnityEngine.Resources.Load("Localization data") as TextAsset;

        if (!xmlData)
        {
            Debug.LogError("Localization data not found!");
            return;
        }

        var ms = new MemoryStream(Encoding.UTF8.GetBytes(xmlData.text));
        var reader = new StreamReader(ms);
        LocalizationData = XML_Generator.DeXmlLocalizations(reader);
    }

    public static string GetText(string textKey)
    {
        // Items are found by the key's GetHashCode value rather than by the string itself; an
        // unknown key logs an error and yields an empty string.
        var locItem = LocalizationData.GetLocalizationItem(textKey.GetHashCode());

        if (locItem == null)
        {
            Debug.LogError("No localization item found with key " + textKey);
            return string.Empty;
        }

        // Any system language other than Russian falls back to English.
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            return locItem.RU;
        }
        return locItem.EN;
    }
}
