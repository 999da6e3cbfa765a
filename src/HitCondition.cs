/// <summary>
/// Collision states reported by PhysicsInterface.getCollisionState (0 to 7 while in contact; 0 to
/// 3 hit the front, back, left or right). A rollover or a slip always breaks the overtake combo
/// (RaceData.collision); they are the two states with no fixed side.
/// </summary>
public enum HitCondition
{
	EC_ROLLOVER = 4,
	EC_SLIP = 5,
}
