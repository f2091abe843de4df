/// <summary>
/// Declares what each weapon supplies: per-frame update, attack, reload and refill, ammo and clip
/// queries, animation names, and flags for reloadable, infinite and disposable weapons.
/// </summary>
public interface IWeapon
{
    void WeaponUpdate();
    void Attack();
    void Reload();
    void Reset();
    void AmmoRefill(int ammoAmount);
    void SetupWeapon();
    void AnimationMessage(string msg);

    float AttackFrequency();
    int GetAmmo();
    int ClipCapacity();
    int CurrentClip();

    string WalkAnim();
    string ReloadAnim();
    string AttackAnim();

    bool IsReloadable();
    bool IsInfinite();
    int GetDPS();
    bool IsDisposable();
    void SetToDisposable();
}
