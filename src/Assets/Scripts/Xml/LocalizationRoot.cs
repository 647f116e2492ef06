/*
 * Localization table read from Item elements. Lookups go by a key's hash through a dictionary that
 * the first call builds from Items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Localization")]
public class XML_LocalizationRoot
{
    [XmlElement("Item")]
    public List<XML_LocalizationItem> Items = new List<XML_LocalizationItem>();

    //хеши ключей считаются при первом поиске: string.GetHashCode меняется от запуска к запуску
    private Dictionary<int, XML_LocalizationItem> _itemsByHash;

    public XML_LocalizationItem GetLocalizationItem(int keyHash)
    {
        if (_itemsByHash == null)
        {
            _itemsByHash = new Dictionary<int, XML_LocalizationItem>();
            foreach (var item in Items)
            {
                // Keys with equal hashes overwrite one another, duplicates included, and the later
                // item wins; an item with no Key attribute throws here.
                _itemsByHash[item.Key.GetHashCode()] = item;
            }
        }
        XML_LocalizationItem result;
        // An unknown hash leaves result null, so the caller gets null rather than an exception.
        _itemsByHash.TryGetValue(keyHash, out result);
        return result;
    }
}
