/*
 * Tracks a player's health and hunger, drains hunger every frame, and handles death and respawn.
 * Damage arrives through the ApplyDamage or TakeDamage RPCs, is scaled by the PlayerArmour
 * singleton's TotalProtection, fires OnTakeHealthDamage, and calls Die once health reaches zero or
 * below. Die disables the listed components and the first collider found on the object or its
 * children, then a coroutine waits three seconds, calls ResetPlayer and moves the player to a
 * spawn point from the GameManager singleton. Setup must run before ResetPlayer, because
 * ResetPlayer restores each component from the WasEnabled snapshot that Setup records.
 */
using System.Collections;
using UnityEngine;
using Survival.Player;
using Survival.Management;

public class PlayerVitals : MonoBehaviour
{
    public delegate void OnTakeHealthDamageDelegate();
    public OnTakeHealthDamageDelegate OnTakeHealthDamage;

    public delegate void OnTakeHungerDamageDelegate();
    public OnTakeHungerDamageDelegate OnTakeHungerDamage;

    public readonly float MaxHealth = 100f;
    public readonly float MaxHunger = 100f;

    public bool IsDead
    {
        get { return _isDead; }
        protected set { _isDead = value; }
    }

    public Behaviour[] ActiveComponents;
    /// <summary>
    /// Parallel to ActiveComponents: index i holds whether ActiveComponents[i] was enabled at the
    /// moment Setup ran, and ResetPlayer reads the same index, so both arrays must keep the same
    /// length.
    /// </summary>
    public bool[] WasEnabled;

    public float currentHealth;
    public float currentHunger;

    // private variables
    bool _isDead = false;


    void Start()
    {
        Setup();
    }

    void Update()
    {
        // Hunger falls by 0.5 per second whether or not this client owns the player and even while
        // dead; a full bar of 100 reaches zero after 200 seconds.
        DamageHunger(0.5f * Time.deltaTime);

        if (Input.GetKey(KeyCode.K) && !IsDead && GetComponent<PlayerBase>().photonView.isMine) 
        {         
            Die();
        }
    }

    [PunRPC]
    public void ApplyDamage(float damage)
    {
        // this code is pretty much running through the network...
        TakeDamage(damage);
    }

    [PunRPC]
    public void TakeDamage(float damage)
    {
        // Once dead, further hits are ignored until ResetPlayer clears IsDead, so Die and its
        // respawn coroutine start only once per death.
        if (IsDead) return;

        // The reduction reads the PlayerArmour singleton, so every player's vitals on this client
        // use the same local armour value, not the armour of the player being hit.
        currentHealth -= damage * (1 - Singleton<PlayerArmour>.Instance.TotalProtection / 100);

        if (OnTakeHealthDamage != null)
        {
            OnTakeHealthDamage();
        }

        Debug.Log(damage * (1 - Singleton<PlayerArmour>.Instance.TotalProtection / 100));

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        IsDead = true;

        for (int i = 0; i < ActiveComponents.Length; i++)
        {
            ActiveComponents[i].enabled = false;
        }

        Collider Col = GetComponentInChildren<Collider>();

        if (Col != null)
            Col.enabled = false;



        StartCoroutine(Respawn());
    }

    public void ResetPlayer()
    {
        IsDead = false;

        // reset stats
        currentHealth = MaxHealth;
        currentHunger = MaxHunger;

        for (int i = 0; i < ActiveComponents.Length; i++)
        {
            ActiveComponents[i].enabled = WasEnabled[i];
        }

        Collider Col = GetComponentInChildren<Collider>();

        if (Col != null)
            Col.enabled = true;
    }
    
    // IEnumerator used for the respawning of a player after dying
    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(3f);
        
        // resetPlayer() resets stats, this function basically spawns the player back into the game
        ResetPlayer();
        // when respawning, new vector, died, and set new position...

        transform.position = Singleton<GameManager>.Instance.GetSpawnPosition();
        transform.rotation = Quaternion.identity;
    }

    public void DamageHunger(float damage)
    {
        currentHunger -= damage;

        if (OnTakeHungerDamage != null)
        {
            OnTakeHungerDamage();
        }
    }

    public void Setup()
    {
        // gets all the active components saves them into a bool array...
        WasEnabled = new bool[ActiveComponents.Length];
        for (int i = 0; i < WasEnabled.Length; i++)
        {
            WasEnabled[i] = ActiveComponents[i].enabled;
        }

        // ResetPlayer fills health and hunger to 100 and re-enables the components from the
        // snapshot just taken, so the snapshot has to exist first.
        ResetPlayer();

        // Dependant on value driven by configuration panel
        GetComponent<PlayerConfiguration>().SetConfigProperties();
    } 
}
