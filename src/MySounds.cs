/// <summary>
/// Indexes into the player's audioClip, for the sounds Player and Player1 play.
/// </summary>
public enum MySounds { coin = 0, playerDie = 1, goal = 2, pickReward = 3, enemyDie = 4, removeReward = 6 }
