/// <summary>
/// Damage and death contract that the player's shot uses to pick targets.
/// </summary>
public interface IHitable
{
    void TakeDamage();
    void Die();
}
