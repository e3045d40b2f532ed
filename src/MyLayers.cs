/// <summary>
/// Layer numbers that Player sets; the same raw numbers Player1 uses.
/// </summary>
public enum MyLayers { Default = 0, protected_player = 8, Player = 9 }
