/// <summary>
/// Scene effect event kinds after kStart 0; kcout, 8, ends the list.
/// </summary>
public enum SceneEffectEvent:int
{
	kStart = 0,
	effect,
	anim,
	animcamera,
	shakecamera,
	color,
	objcolor,
	startobjcolor,
	kcout
}
