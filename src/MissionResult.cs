/// <summary>
/// State of a mission as the mission controller reports it.
/// </summary>
public enum MissionResult { Running, Complete, Fail }
