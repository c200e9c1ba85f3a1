/// <summary>
/// Kind of plane in Airplane.airplaneType; a boss's twin copies it.
/// </summary>
public enum AirplaneType
{
    Player,
    Enemy,
    Boss
}
