/// <summary>
/// State kept between scenes.
/// </summary>
public static class GlobalData
{
    // The level chosen; 0 loads LevelInstaler's test level.
    public static int selectnum;
    // The highest unlocked level.
    public static int maxNum;
    // Calls of GameLogik.LoadSceneSL, which shows the advert scene on every reflexADS-th.
    public static int countAdvertisement;
}
