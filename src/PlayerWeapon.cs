/// <summary>
/// Serializable weapon stats: Shoot uses range as raycast length and damage per hit.
/// </summary>
[System.Serializable]
public class PlayerWeapon
{
    public string name = "Glock";
    public float damage = 10f;
    public float range = 100f;
}
