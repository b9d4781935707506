/*
 * Has no payload after the header; handling it only makes the call in execute.
 */
using RenbeDor;

public class SCEForceFBLoginRsp : MessageInExt {
    public SCEForceFBLoginRsp(byte[] data) : base(data) {
    }

    public override void execute() {
        BF.LoginFB();
    }
}
