/// <summary>
/// Appearance parts numbered 0 to 4: hair, face, clothes, skin, trouses.
/// </summary>
public enum registerType:int
{
	hair = 0,
	face,
	clothes,
	skin,
	trouses
}
