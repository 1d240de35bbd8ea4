/*
 * The ad interface AdBase implements. Nothing in the game calls ads through it.
 */
namespace TelleVan.Ad
{
    public interface IAd
    {
    }
}
