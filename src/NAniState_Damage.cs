/// <summary> Values of the animator's "damage_Idx" parameter. </summary>
public enum NAniState_Damage
{
	AN_Damage = 0,
	AN_Damage_Stun = 1,
}
