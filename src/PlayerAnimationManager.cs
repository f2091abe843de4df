/*
 * Relays string-keyed calls, such as animation events, to the player's Animator, audio source and
 * WeaponManager. Start must run before any call, since it caches the parent's AudioSource and the
 * WeaponManager on player.
 */
using UnityEngine;

public class PlayerAnimationManager : MonoBehaviour {
    public Transform player;
    WeaponManager wpnManager;
    public Animator body;
    AudioSource source;

    void Start()
    {
        source = transform.parent.GetComponent<AudioSource>();
        wpnManager = player.GetComponent<WeaponManager>();
    }
    /// <summary>
    /// Clearing an animation flag also reloads a reloadable weapon whose clip is empty, so an
    /// attack animation ending on the last round leads straight into a reload.
    /// </summary>
    public void TimelineSetAnimationFalse(string animation)
    {
        body.SetBool(animation, false);
        if (wpnManager.currentWeapon.IsReloadable())
        {
            if (wpnManager.currentWeapon.CurrentClip() <= 0)
            {
                wpnManager.ReloadWeapon();
            }
        }

    }
    public void TimelineSetAnimationTrue(string animation)
    {
        body.SetBool(animation, true);
    }

    public void TimelineSetTrigger(string animation)
    {
        body.SetTrigger(animation);
    }

    public void StopAnimation()
    {
        body.StopPlayback();
    }

    public void TimelinePlaySound(string sound)
    {
        SoundManager.PlayOnce(source, sound);
    }

    public void TimelinePlayRandomSound(string sound)
    {
        SoundManager.PlayRandomOnce(source,sound);
    }
    
    public void AnimationMessage(string msg)
    {
        wpnManager.SendAnimationMessage(msg);
    }

    public void Blah()
    {
        Debug.Log("BLAH");
    }

    /// <summary>
    /// These two toggle canAttack, letting animation timing control when the weapon can fire.
    /// </summary>
    public void AllowAttack()
    {
        wpnManager.canAttack = true;
    }
    public void DisableAttack()
    {
        Debug.Log("Can shoot!");
        wpnManager.canAttack = false;
    }
}
