/*
 * Reads power, exp, online level and a description, but reports only power and exp to GameContext.
 */
using RenbeDor;

public class SCEPowerExpUpdateRsp : MessageInExt {
	private int power;
	private int exp;
	private int onlineLevel;
	private string description;
	
	public SCEPowerExpUpdateRsp(byte[] data) : base(data) {
        power = readInt();
        exp = readInt();
		onlineLevel = readInt();
        description = readUTF();
	}
	
	public override void execute () {
		GameContext.Instance.OnPowerUpdateResponse(power, exp);
	}
}
