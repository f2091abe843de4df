/// <summary>
/// Names match the weapon GameObject names, since WeaponManager parses them with Enum.Parse.
/// </summary>
public enum WeaponType
{
    Pistol,
    Knife,
    BaseballBat,
    AK47,
    DoublePistols,
    Shotgun,
    SniperRifle,
    Blunderbuss,
    Uzi
}
