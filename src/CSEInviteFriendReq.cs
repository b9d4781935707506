/// <summary>
/// Builds a CSE_HOL_INVITE_FB_REQ request carrying one int, the friend count.
/// </summary>
class CSEInviteFriendReq : MessageOutExt
{
    public CSEInviteFriendReq(int numberFriend)
    {
        this.tag = MessageExtTags.CSE_HOL_INVITE_FB_REQ;
        this.writeHeader();
        this.writeInt(numberFriend);
    }
}
