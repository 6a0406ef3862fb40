/// <summary>
/// 3D scene buttons: Mall is 0 and Inventory is 1.
/// </summary>
public enum Scene3DButton:int{
	Mall = 0,
	Inventory = 1
}
