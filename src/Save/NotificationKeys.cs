namespace Save
{
    /// <summary>
    /// Notification names; observers name their handler methods after these.
    /// </summary>
    public enum NotificationKeys
    {
        NewMonkeyUnlocked,
        OnMonkeyProvided,
        RocketArrived,
        BabyMonkeyMakerPurchased,
        SpecialMonkeyFusion,
        FullPlanetEvent
    }
}
