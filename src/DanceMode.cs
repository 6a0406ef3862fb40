/// <summary>
/// Dance modes numbered from 0; kCount equals the mode count, 6.
/// </summary>
public enum DanceMode : int
{
    kNormal = 0,
    kFreeStyle,
    kRhythm,
    kVisualPad,
    kRomantic,
    kAppointment,
    kCount,
};
