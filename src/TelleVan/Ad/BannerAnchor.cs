/*
 * Where a banner sits on the screen; AdBase.ShowBanner sends it to the Android side as its integer
 * value.
 */
namespace TelleVan.Ad
{
    public enum BannerAnchor
    {
        Top,
        Bottom
    }
}
