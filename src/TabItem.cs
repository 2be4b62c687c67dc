/// <summary>
/// One row of the room's player table: RoomManager fills it in sendTabRequest and shows it in
/// fillData.
/// </summary>
public class TabItem {
	public bool hasData;
	public string name = string.Empty;
	public string kills = string.Empty;
	public string death = string.Empty;
	public string ping = string.Empty;
	public string level = string.Empty;
	public bool currentPlayer;

	public void resetData() {
		hasData = false;
		name = string.Empty;
		kills = string.Empty;
		death = string.Empty;
		ping = string.Empty;
		level = string.Empty;
		currentPlayer = false;
	}
}
