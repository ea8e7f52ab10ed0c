/*
 * Defines the in-app store catalogue for the Soomla store library: twelve lifetime goods, namely a
 * main story for each of three characters and three special stories for each character, all sold
 * through the platform market. Each item-id constant serves both as the good's own item id and as
 * the market product id, so the two values cannot drift apart. GetGoods returns all twelve goods.
 * The currency, pack and category lists are empty, and the version is 0.
 */
using Soomla.Store;

/// <summary>
/// The IStoreAssets methods at the bottom hand this catalogue to the store library; the static
/// goods they return are the shared definitions.
/// </summary>
public class ScenarioStoreAssets : IStoreAssets
{

    /// <summary>
    /// Each LifetimeVG is a good bought once and then kept. The second MarketItem argument is the
    /// price: 4 for each main story.
    /// </summary>
    public const string MAIN_STORY_1_ITEM_ID = "app001_kaji_main";
    /// <summary>
    /// The name and the description are the same string.
    /// </summary>
    public static VirtualGood MAIN_STORY_1 = new LifetimeVG(
        "梶亮司本編",
        "梶亮司本編",
        MAIN_STORY_1_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(MAIN_STORY_1_ITEM_ID, 4))
    );

    public const string MAIN_STORY_2_ITEM_ID = "app001_kuryu_main";
    public static VirtualGood MAIN_STORY_2 = new LifetimeVG(
        "久流馨本編",
        "久流馨本編",
        MAIN_STORY_2_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(MAIN_STORY_2_ITEM_ID, 4))
    );

    public const string MAIN_STORY_3_ITEM_ID = "app001_kurosaki_main";
    public static VirtualGood MAIN_STORY_3 = new LifetimeVG(
        "黒崎秋人本編",
        "黒崎秋人本編",
        MAIN_STORY_3_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(MAIN_STORY_3_ITEM_ID, 4))
    );

    /// <summary>
    /// The special stories are priced at 2, except the second character's first special story,
    /// which is priced at 4.
    /// </summary>
    public const string SPECIAL_STORY_1_1_ITEM_ID = "app001_kaji_special_1";
    public static VirtualGood SPECIAL_STORY_1_1 = new LifetimeVG(
        "梶亮司番外編1",
        "梶亮司番外編1",
        SPECIAL_STORY_1_1_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_1_1_ITEM_ID, 2))
    );

    public const string SPECIAL_STORY_1_2_ITEM_ID = "app001_kaji_special_2";
    public static VirtualGood SPECIAL_STORY_1_2 = new LifetimeVG(
        "梶亮司番外編2",
        "梶亮司番外編2",
        SPECIAL_STORY_1_2_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_1_2_ITEM_ID, 2))
    );

    public const string SPECIAL_STORY_1_3_ITEM_ID = "app001_kaji_special_3";
    public static VirtualGood SPECIAL_STORY_1_3 = new LifetimeVG(
        "梶亮司番外編3",
        "梶亮司番外編3",
        SPECIAL_STORY_1_3_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_1_3_ITEM_ID, 2))
    );

    /// <summary>
    /// This is the one special story priced at 4 rather than 2.
    /// </summary>
    public const string SPECIAL_STORY_2_1_ITEM_ID = "app001_kuryu_special_1";
    public static VirtualGood SPECIAL_STORY_2_1 = new LifetimeVG(
        "久流馨番外編1",
        "久流馨番外編1",
        SPECIAL_STORY_2_1_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_2_1_ITEM_ID, 4))
    );

    public const string SPECIAL_STORY_2_2_ITEM_ID = "app001_kuryu_special_2";
    public static VirtualGood SPECIAL_STORY_2_2 = new LifetimeVG(
        "久流馨番外編2",
        "久流馨番外編2",
        SPECIAL_STORY_2_2_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_2_2_ITEM_ID, 2))
    );

    public const string SPECIAL_STORY_2_3_ITEM_ID = "app001_kuryu_special_3";
    public static VirtualGood SPECIAL_STORY_2_3 = new LifetimeVG(
        "久流馨番外編3",
        "久流馨番外編3",
        SPECIAL_STORY_2_3_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_2_3_ITEM_ID, 2))
    );

    /// <summary>
    /// These ids are used exactly as written as market product ids, so changing a single character
    /// changes which market product a purchase asks for.
    /// </summary>
    public const string SPECIAL_STORY_3_1_ITEM_ID = "app001_kurosaki_spacial_1";
    public static VirtualGood SPECIAL_STORY_3_1 = new LifetimeVG(
        "黒崎秋人番外編1",
        "黒崎秋人番外編1",
        SPECIAL_STORY_3_1_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_3_1_ITEM_ID, 2))
    );

    public const string SPECIAL_STORY_3_2_ITEM_ID = "app001_kurosaki_spacial_2";
    public static VirtualGood SPECIAL_STORY_3_2 = new LifetimeVG(
        "黒崎秋人番外編2",
        "黒崎秋人番外編2",
        SPECIAL_STORY_3_2_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_3_2_ITEM_ID, 2))
    );

    public const string SPECIAL_STORY_3_3_ITEM_ID = "app001_kurosaki_spacial_3";
    public static VirtualGood SPECIAL_STORY_3_3 = new LifetimeVG(
        "黒崎秋人番外編3",
        "黒崎秋人番外編3",
        SPECIAL_STORY_3_3_ITEM_ID,
        new PurchaseWithMarket(new MarketItem(SPECIAL_STORY_3_3_ITEM_ID, 2))
    );

    /** IStoreAssets **/
    public VirtualCurrency[] GetCurrencies()
    {
        // An empty array rather than null, since no virtual currency exists and every good is
        // bought with real money.
        return new VirtualCurrency[] { };
    }

    public VirtualGood[] GetGoods()
    {
        // The main stories come first, followed by the special stories grouped by character,
        // giving twelve goods in all.
        return new VirtualGood[] { 
            MAIN_STORY_1, MAIN_STORY_2, MAIN_STORY_3, 
            SPECIAL_STORY_1_1, SPECIAL_STORY_1_2, SPECIAL_STORY_1_3,
            SPECIAL_STORY_2_1, SPECIAL_STORY_2_2, SPECIAL_STORY_2_3,
            SPECIAL_STORY_3_1, SPECIAL_STORY_3_2, SPECIAL_STORY_3_3
        };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // There are no currency packs, because there is no currency to sell.
        return new VirtualCurrencyPack[] { };
    }

    public VirtualCategory[] GetCategories()
    {
        // Goods are not grouped into categories.
        return new VirtualCategory[] { };
    }

    public int GetVersion()
    {
        // The catalogue version stays at 0.
        return 0;
    }
}
