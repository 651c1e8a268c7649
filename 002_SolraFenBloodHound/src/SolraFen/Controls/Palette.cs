namespace SolraFen.Controls
{
    /// <summary>
    /// The colour sets a <see cref="ColorPalette"/> can show.
    /// </summary>
    public enum Palette
    {
        /// <summary>Deep, saturated colours that stand out on a light chart.</summary>
        Dark,

        /// <summary>Greens and reds for gains and losses, with golds, blues and greys.</summary>
        MoneyColumn
    }
}
