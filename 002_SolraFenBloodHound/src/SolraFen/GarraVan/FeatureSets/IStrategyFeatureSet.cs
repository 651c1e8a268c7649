namespace SolraFen.GarraVan.FeatureSets
{
    /// <summary>
    /// The features a licence grants to a strategy.
    /// </summary>
    public interface IStrategyFeatureSet
    {
    }
}
