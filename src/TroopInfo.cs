/// <summary>
/// Troop entry of the book screen's config.
/// </summary>
public class TroopInfo {
	/// <summary>
	/// The book's grids and their items are set up in the scene and BookManager.SetItemData reads
	/// no entry, so there is no config to read.
	/// </summary>
	public static TroopInfo[] ReadTroopConfig() {
		return new TroopInfo[0];
	}
}
