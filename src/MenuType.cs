/// <summary>
/// Which menu a ScrollMenu is.
/// </summary>
public enum MenuType
{
	Title,
	Pause
}
