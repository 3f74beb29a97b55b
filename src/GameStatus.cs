/// <summary>
/// Ten game states numbered 0 to 9. MainMenu is the default.
/// </summary>
public enum GameStatus
{
	MainMenu,
	InGame,
	EndGame,
	EndGameLost,
	Settings,
	Shop,
	LevelSelection,
	EndRound,
	EndArena,
	ShopArena,
}
