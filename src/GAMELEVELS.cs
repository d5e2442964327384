/// <summary>
/// Build indices of the levels that are ridden (or follow a ride); the game manager treats
/// these as game levels.
/// </summary>
public enum GAMELEVELS {
	Hospital = 7,
	Cafe = 8,
	Desert = 11,
	City = 12,
	Rainy = 13,
	TimeTrial = 14,
	FreeRide = 15,
	Mission = 16,
	Endless = 17
}
