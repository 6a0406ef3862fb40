/// <summary>
/// Game states numbered 0 to 4: init, connect, auth, create, gameplay.
/// </summary>
public enum _GAMESTATE : int
{
    INIT = 0,
    CONNECTSERVER,
    AUTH,
    CREATE,
    GAMEPLAY,
};
