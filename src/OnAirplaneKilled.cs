/// <summary>
/// Handler for Airplane's onKilled and onDied, given the plane itself.
/// </summary>
public delegate void OnAirplaneKilled(Airplane plane);
