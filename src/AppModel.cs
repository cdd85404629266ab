/*
 * Holds effects and collections keyed by id, rebuilt from lists by the two setters, and answers
 * queries over them. The setters replace the dictionaries rather than clearing them, so a
 * dictionary obtained earlier from a getter keeps the old data.
 */
using System.Collections.Generic;
using System.Linq;

public class AppModel
{
    private Dictionary<int, EffectData> _effects = new Dictionary<int, EffectData>();
    private Dictionary<int, CollectionData> _collections = new Dictionary<int, CollectionData>();

    public AppModel() { }
    
    public Dictionary<int, EffectData> Effects
    {
        get { return _effects; }
        private set { _effects = value; }
    }

    public Dictionary<int, CollectionData> Collections
    {
        get { return _collections; }
        private set { _collections = value; }
    }

    public void SetCollectionsData(List<CollectionData> collections)
    {            
        collections = collections.OrderBy(c => c.sort_index).ToList();        
        Collections = new Dictionary<int, CollectionData>();
        foreach (CollectionData collection in collections)
        {
            // Add throws on a repeated id, which stops the loop and leaves the dictionary partly
            // filled.
            Collections.Add(collection.id, collection);
        }
    }

    public void SetEffectsData(List<EffectData> effects)
    {
        Effects = new Dictionary<int, EffectData>();
        foreach (EffectData effect in effects)
        {
            Effects.Add(effect.id, effect);
        }
    }

    public List<EffectData> GetEffectsByCollectionId(int collectionId)
    {
        return Effects.Values.Where(x => x.collection_id == collectionId).ToList();
    }

    public List<CollectionData> GetCollectionsList()
    {
        // Only collections whose isValid flag is set are returned.
        return Collections.Values.Where(x => x.isValid).ToList();
    }

    public void SortCollections(List<int> queue)
    {        
    }

    public int GetMaxDownloadedIndex()
    {
        // A collection with no stored index reports -1 and is left out.
        List<CollectionData> downloadedCollections = _collections.Values.Where(x => x.GetDownloadedIndex() >= 0).ToList();                    
        downloadedCollections = downloadedCollections.OrderBy(x => x.GetDownloadedIndex()).ToList();
        // Gives the largest stored index, or 0 when none is stored; e.g. stored indexes 0, 3 and 1
        // give 3.
        return downloadedCollections.Count > 0 ? downloadedCollections[downloadedCollections.Count - 1].GetDownloadedIndex() : 0;
    }
}
