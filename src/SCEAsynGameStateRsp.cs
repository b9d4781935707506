/*
 * Reads a game state JSON string and, when it is neither null nor empty, has GameSharePref parse
 * and store it.
 */
using RenbeDor;

public class SCEAsynGameStateRsp : MessageInExt {
	private string gameStateJson;
	
    public SCEAsynGameStateRsp(byte[] data) : base(data) {
        gameStateJson = readUTF();
    }

    public override void execute() {
		if (gameStateJson != null && gameStateJson != string.Empty) {
			GameSharePref.ParseFromJsonAndSaveToPref(gameStateJson);
		}
    }
}
