/*
 * Holds the game's shared configuration as a single asset that other code reaches through the
 * singleton Instance. Gift, level, plane, achievement, popup and tuning values are all set in the
 * editor. For example, MoneyGift reads currencySprites from here when it has no thumbnail of its
 * own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Data Manager")]
public class DataManager : SingletonScriptableObject<DataManager>
{
    public OnlineGift[] onlineGifts;
    public Giftable[] dailyGifts;
    public WeightedWinGiftGroup[] winGifts;
    public InviteGift[] inviteGifts;
    public GameCurrency loginFBGift;

    [Header("Player Airplane")]
    public PlayerPlane[] playerPlanes;

    [Header("Level")]
    public LevelData[] gameLevels;
    public SpecialLevelData[] specialLevels;

    [Header("Default Images")]
    public CurrencySprite currencySprites;
    public PreItemSprite preitemSprites;   

    [Header("Achievements")]
    public AchievementGroup[] achievements;

    [Header("Sounds")]
    public DefaultSound defaultSounds;

    [Header("Popup Prefab")]
    public GiftPopup giftPopupPrefab;
    public InfoPopup infoPopupPrefab;
    public DailyInAppPopup dailyInAppPopupPrefab;

    [Header("PowerUp")]
    public float powerupAmmoDuration = 5f;
    public float powerupShieldDuration = 7f;
    public float powerupSkillDuration = 10f;

    [Header("Energy")]
    public int maxEnergy = 20;
    public int energyDeltaSec = 180;
    public int energyCostNormal = 1;
    public int energyCostSpecial = 2;

    [Header("Gift")]
    public int videoGiftWinRequired = 1;
}
