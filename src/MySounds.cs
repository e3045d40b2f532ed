/// <summary>
/// Indexes into the player's audioClip, matching the clips Player1 plays for the same sounds.
/// </summary>
public enum MySounds { coin = 0, playerDie = 1, goal = 2, pickReward = 3, enemyDie = 4, removeReward = 6 }
