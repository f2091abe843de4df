/// <summary>
/// Each name is the name of the pickup prefab that PickupSpawner instantiates.
/// </summary>
public enum PickupType
{
    HealthPickup,
    ArmourPickup,
    CreditsPickup,
    AmmoPickup,
    AK47Pickup,
    DoublePistolsPickup,
    ShotgunPickup,
    SniperRiflePickup,
    BlunderbussPickup,
    UziPickup,
    BaseballBatPickup,
    LandMinePickup
}
