/*
 * Declares five rarity levels with implicit underlying values 0 through 4.
 */
namespace Play_Legend_Checkliste
{
    public enum Rarity
    {
        /// <summary>
        /// Value 0, so an unset or default Rarity reads as Legendär.
        /// </summary>
        Legendär,
        Episch,
        Selten,
        Außergewöhnlich,
        Gewöhnlich
    }
}
