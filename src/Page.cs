/// <summary>
/// Eight page identifiers numbered 0 to 7. Menu is the default.
/// </summary>
public enum Page
{
	Menu,
	Shop,
	ShopPage,
	LevelSelection,
	LevelSelectionPage,
	HUB,
	Game,
	EndGame,
}
