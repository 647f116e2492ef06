/*
 * Drives a unit's Animator by setting the triggers Attack, Death, Damage and Flee and the bool
 * Block, and lets the keys A, D, B, N, L and F fire the same calls from Update.
 */
using UnityEngine;

public class UnitAnimatorScript : MonoBehaviour
{
    private Animator _anim;
    void Awake()
    {
        _anim = GetComponent<Animator>();
    }
    void Update()
    {
        // The else-if chain handles at most one key per frame, in the listed order, so pressing A
        // and D together plays only Attack.
        if (Input.GetKeyDown(KeyCode.A))
        {
            Attack();
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            TakeDamage();
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            Block();
        }
        else if (Input.GetKeyDown(KeyCode.N))
        {
            Block(false);
        }
        else if (Input.GetKeyDown(KeyCode.L))
        {
            Die();
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            Flee();
        }
    }

    public void Block(bool enable = true)
    {
        _anim.SetBool("Block", enable);
    }

    public void Attack()
    {
        _anim.SetTrigger("Attack");
    }

    public void Die()
    {
        _anim.SetTrigger("Death");
    }

    public void TakeDamage()
    {
        _anim.SetTrigger("Damage");
    }

    public void Flee()
    {
        _anim.SetTrigger("Flee");
    }
}
