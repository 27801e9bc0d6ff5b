namespace PlatformSDK
{
    // PlatformSDK's area type as 081 reads it (HostSetting, PriorityLanguageManager); 150 holds the same enum as
    // PririNia.AreaType, in an assembly that brings 107's whole client, so 081 names its own.
    public enum AreaType
    {
        China = 1,
        SoutheastAsia = 2,
        America = 3,
    }
}
