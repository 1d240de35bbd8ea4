/*
 * Adds nothing to AdBase, so it forwards every ad call unchanged.
 */
namespace TelleVan.Ad
{
    public class DefaultAd : AdBase
    {
        public DefaultAd()
        {
        }
    }
}
