/*
 * Top-level shape of the JSON config, holding lists of effects, collections and commercials.
 */
using System.Collections.Generic;

public class ConfigData
{
    public List<EffectData> effects;
    public List<CollectionData> collections;
    public List<CommercialData> commercials;
}
