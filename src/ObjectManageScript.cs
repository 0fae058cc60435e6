/// <summary>
/// Declares shared enums: ad trigger points, object categories such as foundation and wall, and six
/// directional faces plus None.
/// </summary>
public enum AdsKeyState
{
    NONE,
    MAIN_ADSKEY,
    SET_ADSKEY,
    SHOP_ADSKEY,
    BUILD_ADSKEY,
    PACK_ADSKEY,
    TASK_ADSKEY,
    PAUSE_ADSKEY
}
public enum ObjectSorts
{
    normal,
    foundation,roof,column,wall,ladder,defense,bridge,
    hoist,hoist_area,fence,decoration
}
public enum Face
{
    None,
    Up,
    Down,
    East,
    West,
    North,
    South
}
