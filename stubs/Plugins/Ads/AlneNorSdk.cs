// Stand-in of an outside ad / billing / analytics SDK wrapper (AlneNor): the page tags and item ids
// the game passes to it. The stand-in sells no remove-ads item, so NoAdsId is 0 (none).
public static class AlneNorSdk
{
    public const string PAGE_PAUSE = "pause";
    public const string PAGE_SUCCESS = "success";
}

public static class AlneNorItemId
{
    public static int NoAdsId = 0;
}
