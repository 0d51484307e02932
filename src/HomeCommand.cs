/// <summary>
/// The command a HomeButton sends; None until one is chosen in the Inspector.
/// </summary>
public enum HomeCommand
{
	None,
}
