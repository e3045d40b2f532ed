/// <summary>
/// Layer numbers that Player and Player1 set.
/// </summary>
public enum MyLayers { Default = 0, protected_player = 8, Player = 9 }
