/// <summary>
/// One row of the lobby's room list: LobbyManager fills it from the room list and shows it in
/// updateItems.
/// </summary>
public class TabItemLobby {
	public bool hasData;
	public string name = string.Empty;
	public int players;

	public void resetData() {
		hasData = false;
		name = string.Empty;
		players = 0;
	}
}
